/*
 * Stores migrated account records in a hash table under a composite key built from the account
 * number and its prefix. It answers lookups for the E3 account id, the E3 panel type id and a
 * Simon-converted flag. Add must run for an account before any lookup or SetSimonConverted,
 * because those throw when the key is absent; Contains lets callers check first.
 */
using System;
using System.Collections;

namespace Upgrade2E3
{
	/// <summary>
	/// Tracks migrated accounts keyed by account number and its prefix.
	/// </summary>
	public class Accounts
	{
		private Hashtable m_accounts;

		public Accounts()
		{
			m_accounts = new Hashtable();
		}

		public void Add(string account, string accntpre, int Enterprise3AccountPKID, int E3PanelTypeID)
		{
			Account entry = new Account();
			entry.AccountNumber = account;
			entry.AccountPre = accntpre;
			entry.Enterprise3AccountPkid = Enterprise3AccountPKID;
			entry.E3PanelTypeID = E3PanelTypeID;
			// Hashtable.Add throws if the same account and prefix pair is added a second time.
			m_accounts.Add(Key(account, accntpre), entry);
		}

		/// <summary>
		/// Putting the account length first keeps different splits apart: ("123","A") gives
		/// "3:123A" while ("12","3A") gives "2:123A". A null account yields "0:" followed by the
		/// prefix.
		/// </summary>
		private static string Key(string account, string accntpre)
		{
			return (account == null ? 0 : account.Length) + ":" + account + accntpre;
		}

		public bool Contains(string account, string accntpre)
		{
			return m_accounts.ContainsKey(Key(account, accntpre));
		}

		public int Lookup(string account, string accntpre)
		{
			if(m_accounts.ContainsKey(Key(account, accntpre)))
				return ((Account)m_accounts[Key(account, accntpre)]).Enterprise3AccountPkid;

			throw new Exception("Unable to find account: " + account + " " + accntpre);
		}

		public bool IsSimonConverted(string account, string accntpre)
		{
			if(m_accounts.ContainsKey(Key(account, accntpre)))
				return ((Account)m_accounts[Key(account, accntpre)]).SimonConverted;

			throw new Exception("Unable to find account: " + account + " " + accntpre);
		}

		public void SetSimonConverted(string account, string accntpre)
		{
			if(m_accounts.ContainsKey(Key(account, accntpre)))
			{		
				Account entry = (Account)m_accounts[Key(account, accntpre)];
				entry.SimonConverted=true;
				m_accounts[Key(account, accntpre)] = entry;
			}
			else
				throw new Exception("Unable to find account: " + account + " " + accntpre);
		}
		public int GetE3PanelTypeId( string account, string accntpre )
		{
			if(m_accounts.ContainsKey(Key(account, accntpre)))
				return ((Account)m_accounts[Key(account, accntpre)]).E3PanelTypeID;

			throw new Exception("Unable to find account: " + account + " " + accntpre);
		}
	}
}
