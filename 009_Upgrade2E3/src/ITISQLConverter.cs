/*
 * Moves panel accounts and their linked customers, folders, account extensions and operators from
 * a source database into a destination database. Rows are read over OLE DB through AdoHelper, and
 * new objects are passed to the __UIWorkFlow singleton's Add methods and to E3TransServer.
 * ConvertAccounts drives the main path: for each selected TBLPANEL row it first converts the
 * linked customer, folder and extension, then adds the panel and sets its downloader code, dealer
 * code, extension and, for some sources, ring-hang-ring properties. The customer, folder,
 * extension and operator conversions read from the static ITIEDTmpsourceDatabase catalog, so it
 * must be set before they run. BRIVIRENDatabase, PanelTypeID and PanelTemplateID must be set
 * before ConvertAccounts, and progress is reported only through the form given to SetMainForm.
 */
using System;
using System.Data;
using System.Windows.Forms;
using GotDotNet.ApplicationBlocks.Data;
using BridaFen.Enterprise.Downloader.Server;

namespace Upgrade2E3
{
	public class ITISQLConverter
	{
		/// <summary>
		/// Set by SetMainForm; IncrementProgressBar does nothing while this is null.
		/// </summary>
		protected frmMain m_mainForm;
		protected ProgressBar m_progressBar;
		/// <summary>
		/// Created in the constructor as an OLE DB helper, and every query in this class runs
		/// through it. Parameterised queries use positional ? markers, so the GetParameter calls
		/// must follow the order of the markers in the SQL text, whatever names they are given.
		/// </summary>
		protected AdoHelper	m_adoHelper;
		protected TransServer transServer;
		/// <summary>
		/// Adds panels and then changes their properties on the destination server inside
		/// ConvertAccounts.
		/// </summary>
		protected E3TransServer e3TransServer;

		protected const string ITIED_TBLREGCOMMSERVER = "tblRegCommServer"; 
		private string m_sourceServerName;
		private string m_sourceDatabase;
        private string m_destinationServerName;
        private string m_destinationDatabase;
        /// <summary>
        /// Source kind name. ConvertAccounts compares it with fixed names to pick which security
        /// columns hold the dealer and downloader codes and whether to copy ring-hang-ring.
        /// </summary>
        private string m_sBRIVIRENDatabase;
        /// <summary>
        /// Passed to AddNewPanel and used for every property alias lookup. ConvertAccounts can
        /// overwrite it with 90 while looping, and that change stays on the instance after the
        /// call.
        /// </summary>
        private int m_panelTypeID;
        private int m_panelTemplateID;
		/// <summary>
		/// Read from the application settings when the instance is created. AppSettings returns
		/// null for a missing key, so NumAccounts then takes its first query only when
		/// BRIVIRENDatabase is also null.
		/// </summary>
		private string CONST_ITISIMON = System.Configuration.ConfigurationSettings.AppSettings["E2.2_ITISIMON"];
		/// <summary>
		/// Static, so one value is shared by every instance. The customer, folder, extension and
		/// operator conversions open their source connection on this catalog on the source server.
		/// </summary>
		private static string m_ITIEDTmpsourceDatabase;

		/// <summary>
		/// Writes the shared static field, so setting it through one converter changes it for all
		/// of them.
		/// </summary>
		public string ITIEDTmpsourceDatabase     
		{
			get
			{
				return m_ITIEDTmpsourceDatabase;
			}
			set
			{
				m_ITIEDTmpsourceDatabase = value;
			}
		}


		#region Construction and Accessors

		//Construction
		public ITISQLConverter( string sourceServerName, string sourceDatabase, string destinationServerName, string destinationDatabase)
		{

			// Only names are stored here and no connection is opened. Each conversion builds its
			// connection strings from these fields when it runs, so changing them through the
			// accessors affects later calls.
			m_sourceServerName = sourceServerName;
			m_sourceDatabase = sourceDatabase;
			m_destinationServerName = destinationServerName;
			m_destinationDatabase = destinationDatabase;
			m_adoHelper = new OleDb();
		    transServer = new TransServer();
			e3TransServer = new E3TransServer();
		}

		//Accessors
		public string SourceServer
		{
			get { return m_sourceServerName; }
			set { m_sourceServerName = value; }
		}

		public string SourceDatabase
		{
			get { return m_sourceDatabase; }
			set { m_sourceDatabase = value; }
		}

        public string DestinationServer
		{
			get { return m_destinationServerName; }
			set { m_destinationServerName = value; }
		}

        public string DestinationDatabase
		{
			get { return m_destinationDatabase; }
			set { m_destinationDatabase = value; }
		}

        public string BRIVIRENDatabase
        {
            get { return m_sBRIVIRENDatabase; }
            set { m_sBRIVIRENDatabase = value; }
        }

        public int PanelTemplateID 
		{
			get { return m_panelTemplateID; }
			set { m_panelTemplateID = value; }
		}

        public int PanelTypeID
		{
			get { return m_panelTypeID; }
			set { m_panelTypeID = value; }
		}

		#endregion
		
        #region Functional Methods


        /// <summary>
        /// Each selected panel row is converted on its own. A failure inside a row is logged with
        /// the account number and the loop moves on, while a failure of the initial panel query
        /// propagates to the caller. The objErrHandle argument is not used for logging, because
        /// each failure writes through a fresh ErrorHandler.
        /// </summary>
        public void ConvertAccounts(ErrorHandler objErrHandle)
        {
            string sqlStr = null;
            string sourceConnStr = null;
            string destConnStr_E3 = null;
            string destConnStr_ITIED = null;
			// Three connections are built: the source catalog, the destination catalog, and the E3
			// catalog on the destination server.
			sourceConnStr = GetConnectionString(this.m_sourceServerName, false, this.m_sourceDatabase);
			destConnStr_ITIED = GetConnectionString(this.m_destinationServerName, false, this.m_destinationDatabase);
			destConnStr_E3 = GetConnectionString(this.m_destinationServerName, false, "E3");
			DataSet dsAccount = null;
			// The query keeps every DATATYPE '1' row that has an account, plus DATATYPE '0' rows
			// whose account is on no kept '1' row. For example, an account with both a '0' row and
			// a '1' row yields only its '1' row, and an account with only a '0' row is kept. In
			// the else branch the '1' rows must also have OEMRESULT present and not '0'. An
			// account whose '1' row has OEMRESULT '0' therefore keeps its '0' row instead.
			if (this.SourceDatabase == "BRIVIRENSimon")
			{
				sqlStr = "SELECT   * FROM TBLPANEL WHERE  (DATATYPE = '1') AND (PANELACCOUNT IS NOT NULL) ";
				sqlStr += "UNION SELECT * FROM TBLPANEL WHERE DATATYPE = '0' AND  (PANELACCOUNT IS NOT NULL) AND PANELACCOUNT  NOT IN (SELECT PANELACCOUNT ";
				sqlStr += "FROM TBLPANEL WHERE PKID  IN (SELECT PKID FROM TBLPANEL WHERE (DATATYPE = '1') ";
				sqlStr += "AND (PANELACCOUNT IS NOT NULL)) )";
			}
			else
			{
				sqlStr = "SELECT   * FROM TBLPANEL WHERE (OEMRESULT <> '0') AND (OEMRESULT IS NOT NULL) AND DATATYPE = '1' AND (PANELACCOUNT IS NOT NULL)";
				sqlStr += "UNION SELECT * FROM TBLPANEL WHERE DATATYPE = '0' AND  (PANELACCOUNT IS NOT NULL) AND PANELACCOUNT  NOT IN (SELECT PANELACCOUNT ";
				sqlStr += "FROM TBLPANEL WHERE PKID  IN (SELECT PKID FROM TBLPANEL WHERE (OEMRESULT <> '0') AND (OEMRESULT IS NOT NULL) AND (DATATYPE = '1') ";
				sqlStr += "AND (PANELACCOUNT IS NOT NULL))  )";
			}
			try
			{
				dsAccount = m_adoHelper.ExecuteDataset(sourceConnStr, CommandType.Text, sqlStr);
			}
			catch(Exception ex)
			{
				throw ex;
			}
			DataSet dsPhone = null;
			DataSet dsSecurity = null;
			DataSet dsPanelStatus = null;
			DataSet dsPanelTypeChange = null;
			DataSet dsPanelExtension = null;
			try                        
			{
				// When Common.IsValidDataSet rejects the result, the loop is skipped and the
				// method returns without converting anything or raising an error.
				if (Common.IsValidDataSet(dsAccount))
				{
                    foreach (DataRow dr in dsAccount.Tables[0].Rows)
                    {
                        int newPanelID;
                        int securityId; 
                        int panelId; 
                        string accountNumber = null;
                        string phoneNumber; 
                        bool bPanelHasAccountExtension = false;
                        string panelAccountExtensionValue = null;
                        string extensionValue = null;
                        int customerID = 0, newCustomerID = 0;
                        int newFolderID = 0, folderID = 0;
                        int accountExtensionId=0, newAccountExtension=0;
                        int panelStatus = 0;

                        try
                        {
                            // Progress advances before any field is read, so a row that later
                            // fails still counts. The total then matches NumAccounts whenever both
                            // pick the same query branch.
                            IncrementProgressBar();
							
							accountNumber = dr["PANELACCOUNT"].ToString();
							panelId = System.Convert.ToInt32(dr["PKID"]);
							phoneNumber = dr["PANELPHONE"].ToString();
							// A blank SECURITYID, CUSTOMERID or FOLDERID becomes 0. A DBNull
							// column reads as an empty string after ToString, so it takes the same
							// path. Non-numeric text makes Convert.ToInt32 throw, which fails the
							// row.
							if(Convert.IsDBNull(dr["SECURITYID"].ToString()) || dr["SECURITYID"].ToString().Trim()=="")
							{
								securityId = 0;
							}
							else
							{
								securityId = Convert.ToInt32(dr["SECURITYID"].ToString());
							}
							// Unlike the other IDs, panelStatus keeps its initial 0 when the
							// column is blank.
							if(!Convert.IsDBNull(dr["PANELSTATUSID"].ToString()) && dr["PANELSTATUSID"].ToString().Trim()!="")
							{
								panelStatus = Convert.ToInt32(dr["PANELSTATUSID"]);
							}
							if(Convert.IsDBNull(dr["CUSTOMERID"].ToString()) || dr["CUSTOMERID"].ToString().Trim()=="")
							{
								customerID = 0;
							}
							else
							{
								customerID = Convert.ToInt32(dr["CUSTOMERID"].ToString());
							}
							if(Convert.IsDBNull(dr["FOLDERID"].ToString()) || dr["FOLDERID"].ToString().Trim()=="")
							{
								folderID = 0;
							}
							else
							{
								folderID = Convert.ToInt32(dr["FOLDERID"].ToString());
							}

							// Customer and folder are converted before the panel so their new IDs
							// can go into AddNewPanel. With customerID 0, ConvertCustomer queries
							// PKID 0. It returns 0 unless a customer with that key exists.
							newCustomerID = ConvertCustomer(true, customerID, objErrHandle);
							newFolderID = ConvertAccountFolder(folderID);

						// handle panel extension 
							if (!Convert.IsDBNull(dr["ACCOUNTEXTID"]))
							{
								accountExtensionId = (int)dr["ACCOUNTEXTID"];
								newAccountExtension = ConvertAccountExt(accountExtensionId);
							}

							if (!Convert.IsDBNull(dr["ACCOUNTEXTID"]))
							{
								accountExtensionId = newAccountExtension;
								// The three-part name makes this read ITIED's TBLACCOUNTEXTENSION
								// even though the connection opens the E3 catalog. If
								// ConvertAccountExt returned 0 or -1, nothing matches and
								// panelAccountExtensionValue stays null. bPanelHasAccountExtension
								// is already true at that point, so the phone fallback below is
								// skipped and the extension property is sent as null.
								sqlStr = "SELECT * FROM ITIED.DBO.TBLACCOUNTEXTENSION WHERE PKID = " + accountExtensionId;
								// retrieve the panel extension value from ITIED database.
								bPanelHasAccountExtension = true;
								dsPanelExtension = m_adoHelper.ExecuteDataset(destConnStr_E3, CommandType.Text, sqlStr);

								if (Common.IsValidDataSet(dsPanelExtension))
								{
									panelAccountExtensionValue = dsPanelExtension.Tables[0].Rows[0]["MAPPINGVALUE"].ToString();
								}
							}
							
							sqlStr = "";

							// When Common.IsValidDataSet rejects the security result, both codes
							// stay 0 and neither null flag is set. The dealer and downloader
							// properties are then written as the string "0".
							sqlStr = "SELECT * FROM TBLSECURITY WHERE PKID = " + securityId;
							dsSecurity = m_adoHelper.ExecuteDataset(sourceConnStr, CommandType.Text, sqlStr);
						
							// new dealer and dl code associated with this panel
							int newDealerCode = 0, newDLCode = 0;
							bool bDealerCodeNull = false, bDLCodeNull = false;

							if (Common.IsValidDataSet(dsSecurity))
							{
								// retrieve new dealer code and new dlcode.
								if (this.BRIVIRENDatabase == "BRIVIRENAllegro" | this.BRIVIRENDatabase == "BRIVIRENConcordExp")
								{
									// dealer code is not a null value, go ahead with the conversion
									if(!Convert.IsDBNull(dsSecurity.Tables[0].Rows[0]["DEALERCODE"].ToString()) && dsSecurity.Tables[0].Rows[0]["DEALERCODE"].ToString().Trim()!="")
									{
										newDealerCode = Convert.ToInt32(dsSecurity.Tables[0].Rows[0]["DEALERCODE"]);
									}
									else
									{
										// if dealer code is a null value, set bDealerCodeNull to true
										// and later we will set the dealer code to null
										// this is bcos, if dealercode is null, cannot be added into db as a null value.
										// will produce an error
										bDealerCodeNull = true;
									}
								}
								else
								{
									if(!Convert.IsDBNull(dsSecurity.Tables[0].Rows[0]["UTILITYCODE1"].ToString()) && dsSecurity.Tables[0].Rows[0]["UTILITYCODE1"].ToString().Trim()!="")
									{
										newDealerCode = Convert.ToInt32(dsSecurity.Tables[0].Rows[0]["UTILITYCODE1"]);
									}
									else
									{
										bDealerCodeNull = true;
									}
								}

								// The downloader code comes from DOWNLOADERCODE only for the
								// Allegro source and from DLCODE otherwise. A ConcordExp source
								// therefore reads DEALERCODE but DLCODE.
								if(BRIVIRENDatabase == "BRIVIRENAllegro")
								{
									// dlcode is not a null value, go ahead with conversion
									if(!Convert.IsDBNull(dsSecurity.Tables[0].Rows[0]["DOWNLOADERCODE"].ToString()) 
										&& dsSecurity.Tables[0].Rows[0]["DOWNLOADERCODE"].ToString().Trim()!="")
									{
										newDLCode = Convert.ToInt32(dsSecurity.Tables[0].Rows[0]["DOWNLOADERCODE"]);

									}
									else
									{
										// if dl code is a null value, set bDLCodeNull to true
										// and later we will set the dl code to null
										// this is bcos, if dlcode is null, cannot be added into db as a null value.
										// otherwise it will produce an error
										bDLCodeNull = true;
									}
								}
								else
								{
									if(!Convert.IsDBNull(dsSecurity.Tables[0].Rows[0]["DLCODE"].ToString()) && dsSecurity.Tables[0].Rows[0]["DLCODE"].ToString().Trim()!="")
									{
										newDLCode = Convert.ToInt32(dsSecurity.Tables[0].Rows[0]["DLCODE"].ToString());
									}
									else
										bDLCodeNull = true;
								}
							}

							string panelVersion = dr["PANELVERSION"].ToString();
							double panelVersionValue = System.Convert.ToDouble(panelVersion);
                        
				// panel types 4 and 90 are both converted as panel type 90

                            if ((this.PanelTypeID == 4) || (this.PanelTypeID == 90))
							{
							if(panelVersionValue>=3.6)
							{
								this.PanelTypeID = 90;
							}
							else
								this.PanelTypeID = 90;
							}
							string address = "";
							// The panel address sent to AddNewPanel is the PANELPHONE text of the
							// source row.
							address = phoneNumber;
                        
							// Items are identified only by position, as the index notes mark, so
							// inserting or reordering one shifts every later field. Index 3 is
							// sent as null, index 9 tags the panel as converted, and index 10
							// carries the current local time as text.
							newPanelID = e3TransServer.AddNewPanel(this.m_destinationServerName, PanelOptionType.Modem, new object[]
				{	
					this.PanelTypeID,	// idex = 0
					accountNumber,		// 1
					newAccountExtension,	// 2
					null,				// 3 
					panelVersion,			// 4
					this.PanelTemplateID,// 5
					newCustomerID,		   // 6
					newFolderID,		   // 7
					panelStatus,				// 8
					"CONVERTED",		// 9 
					DateTime.Now.ToString(),			// 10
						address,				// 11
						""						// 12
				});

							// Properties are set only when the new panel ID is positive. Otherwise
							// the row ends with no log entry.
							if(newPanelID > 0)
							{
								// set the panel properties after the panel has been added

								sqlStr = "SELECT * FROM E3.DBO.TBLPROPERTYALIASESLU WHERE ALIAS = 'DownloaderCode' AND ";
								sqlStr = sqlStr + " PANELTYPEID='" + System.Convert.ToString(this.PanelTypeID) + "'";

								// This lookup and the DealerCode lookup run on the destination
								// catalog connection, while the later lookups use the E3
								// connection. All of them name E3.DBO explicitly, so they read the
								// same table.
								dsPanelTypeChange = m_adoHelper.ExecuteDataset(destConnStr_ITIED, CommandType.Text, sqlStr);

								string PropertyValue = "";

                                PropertyValue = Convert.ToString(dsPanelTypeChange.Tables[0].Rows[0]["PropID"]);

								// Four slots are reserved, but slot 3 (ring-hang-ring) is filled
								// only for the BRIVIRENSimon and BRIVIRENSimonIII sources; for every other
								// source it stays a default struct and is still passed to
								// ChangePanel.
								ChangePanelProperty[] property = new ChangePanelProperty[4];
								property[0].PropertyID = PropertyValue;
								property[0].PropertyType = PanelDataType.String;
								// if the dlcode is null, it means that the user code from ITIED is a null value.
								// we will set the proterty value to be a null value, if it is a null value.
								if (bDLCodeNull)
									property[0].Value = null;
								else
									property[0].Value = Convert.ToString(newDLCode);

								sqlStr = "SELECT * FROM E3.DBO.TBLPROPERTYALIASESLU WHERE ALIAS = 'DealerCode' AND ";
								sqlStr = sqlStr + " PANELTYPEID='" + System.Convert.ToString(this.PanelTypeID) + "'";
								dsPanelTypeChange = m_adoHelper.ExecuteDataset(destConnStr_ITIED, CommandType.Text, sqlStr);
								PropertyValue = Convert.ToString(dsPanelTypeChange.Tables[0].Rows[0]["PropID"]);

								property[1].PropertyID = PropertyValue;
								property[1].PropertyType = PanelDataType.String;

								// if the dealer code is null, it means that the user code from ITIED is a null value.
								// we will set the proterty value to be a null value, if it is a null value.
								if (bDealerCodeNull)
									property[1].Value = null;
								else
									property[1].Value = Convert.ToString(newDealerCode);


								// The extension property takes the account extension's mapping
								// value when the row has one. Otherwise it takes the first primary
								// phone (PHONETYPEID 1) of the source panel, and with neither it
								// is null.
								if (bPanelHasAccountExtension)
								{
									extensionValue = panelAccountExtensionValue;
								}
								else
								{	// get the phone number for the panel
									sqlStr = "SELECT * FROM TBLPHONE WHERE PANELID  = " + panelId.ToString() + " AND PHONETYPEID = 1";
										
									dsPhone = m_adoHelper.ExecuteDataset(sourceConnStr, CommandType.Text, sqlStr);
									if (Common.IsValidDataSet(dsPhone))
									{
										extensionValue = dsPhone.Tables[0].Rows[0]["PHONENUMBER"].ToString(); 
									}
								}

								sqlStr = "SELECT * FROM  E3.DBO.TBLPROPERTYALIASESLU WHERE ALIAS = 'AccountExtension' AND ";
								sqlStr = sqlStr + " PANELTYPEID='" + System.Convert.ToString(this.PanelTypeID) + "'";

								dsPanelTypeChange = m_adoHelper.ExecuteDataset(destConnStr_E3, CommandType.Text, sqlStr);

								PropertyValue = Convert.ToString(dsPanelTypeChange.Tables[0].Rows[0]["PropID"]);

								property[2].PropertyID = PropertyValue;
								property[2].PropertyType = PanelDataType.String;
								property[2].Value = extensionValue;

								if ((this.BRIVIRENDatabase == "BRIVIRENSimon")|| (this.BRIVIRENDatabase == "BRIVIRENSimonIII"))
								{
									DataSet dsOptions = null;
									int ringHangRing = 0;
                          
									// The match is on the trimmed account number, so when several
									// source panels share an account the first returned phone
									// option is used.
									sqlStr = "SELECT B.RINGHANGRING FROM TBLPANEL A, TBLPHONEOPTION B WHERE A.PHONEOPTIONID = B.PKID";
									sqlStr = sqlStr + " AND LTrim(Rtrim((A.PANELACCOUNT))) = ?";
									dsOptions = m_adoHelper.ExecuteDataset(sourceConnStr,CommandType.Text, sqlStr,
										m_adoHelper.GetParameter("@PANELACCOUNT", accountNumber.Trim()));

									if(Common.IsValidDataSet(dsOptions))
									{
										// A stored 0 is sent as 255: RINGHANGRING 0 becomes byte
										// 255, while 3 stays 3. Values above 255 make
										// Convert.ToByte throw and fail the row after the panel
										// exists.
										ringHangRing = Convert.ToInt32(dsOptions.Tables[0].Rows[0]["RINGHANGRING"]);
										if(ringHangRing ==0)
											ringHangRing=255;
										sqlStr = "";
										sqlStr = "SELECT * FROM  E3.DBO.TBLPROPERTYALIASESLU WHERE ALIAS = 'RingHangRing' AND ";
										sqlStr = sqlStr + " PANELTYPEID='" + System.Convert.ToString(this.PanelTypeID) + "'";
										dsPanelTypeChange = m_adoHelper.ExecuteDataset(destConnStr_E3, CommandType.Text, sqlStr);

										property[3].PropertyID = Convert.ToString(dsPanelTypeChange.Tables[0].Rows[0]["PropID"]);
										property[3].PropertyType = PanelDataType.String;
										property[3].Value = Convert.ToByte(ringHangRing);
									}
								}

								// try to change the panel properties
								e3TransServer.ChangePanel(this.m_destinationServerName, PanelOptionType.ChangePanelProperty, newPanelID, property);
							} //end if (newPanelId > 0)
						}
						catch(Exception ex)
						{
							// The failure is logged under the source name and account number, and
							// the loop continues with the next panel.
							objErrHandle = new ErrorHandler();
							objErrHandle.ValidAccount = true;
							objErrHandle.WriteErrorLog (BRIVIRENDatabase, accountNumber, "Account conversion failed. " + ex.Message);
						}
					}
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}
			finally
			{
				if (Common.IsValidDataSet(dsAccount))
				{
					dsAccount.Dispose();
					dsAccount = null;
				}
				
				if (Common.IsValidDataSet(dsPhone))
				{
					dsPhone.Dispose();
					dsPhone = null;
				}
				
				if (Common.IsValidDataSet(dsSecurity))
				{
					dsSecurity.Dispose();
					dsSecurity = null;
				}
				
				if (Common.IsValidDataSet(dsPanelStatus))
				{
					dsPanelStatus.Dispose();
					dsPanelStatus = null;
				}
				
				if (Common.IsValidDataSet(dsPanelExtension))
				{
					dsPanelExtension.Dispose();
					dsPanelExtension = null;
				}

				if (Common.IsValidDataSet(dsPanelTypeChange))
				{
					dsPanelTypeChange.Dispose();
					dsPanelTypeChange = null;
				}
			}
		}


		/// <summary>
		/// Number of panel accounts to convert
		/// </summary>
		/// <returns>
		/// Returns the number of panel accounts found in the source database
		/// </returns>
		public int NumAccounts()
		{
			string sqlStr = "";
			DataSet dsAccount = null;
			int iNumAccount = 0;

			try
			{
				sqlStr = "";
				// Chooses the query by BRIVIRENDatabase compared with the configured ITISIMON value,
				// while ConvertAccounts compares SourceDatabase with the literal "BRIVIRENSimon"; if
				// the two differ, the count and the conversion use different filters.
				if (this.BRIVIRENDatabase == this.CONST_ITISIMON)
				{
					sqlStr = "SELECT   * FROM TBLPANEL WHERE  (DATATYPE = '1') AND (PANELACCOUNT IS NOT NULL) ";
					sqlStr += "UNION SELECT * FROM TBLPANEL WHERE DATATYPE = '0' AND  (PANELACCOUNT IS NOT NULL) AND PANELACCOUNT  NOT IN (SELECT PANELACCOUNT ";
					sqlStr += "FROM TBLPANEL WHERE PKID  IN (SELECT PKID FROM TBLPANEL WHERE (DATATYPE = '1') ";
					sqlStr += "AND (PANELACCOUNT IS NOT NULL)) )";
				}
				else
				{
					sqlStr = "SELECT   * FROM TBLPANEL WHERE (OEMRESULT <> '0') AND (OEMRESULT IS NOT NULL) AND DATATYPE = '1' AND (PANELACCOUNT IS NOT NULL)";
					sqlStr += "UNION SELECT * FROM TBLPANEL WHERE DATATYPE = '0' AND  (PANELACCOUNT IS NOT NULL) AND PANELACCOUNT  NOT IN (SELECT PANELACCOUNT ";
					sqlStr += "FROM TBLPANEL WHERE PKID  IN (SELECT PKID FROM TBLPANEL WHERE (OEMRESULT <> '0') AND (OEMRESULT IS NOT NULL) AND (DATATYPE = '1') ";
					sqlStr += "AND (PANELACCOUNT IS NOT NULL))  )";

				}
				// The result is the row count of the same SELECT that ConvertAccounts iterates. It
				// matches the number of conversion attempts only when both methods choose the same
				// branch.
				dsAccount = m_adoHelper.ExecuteDataset(Common.GetConnectionString(this.m_sourceServerName, false, this.m_sourceDatabase), CommandType.Text, sqlStr);
				if (Common.IsValidDataSet(dsAccount))
				{
					iNumAccount = System.Convert.ToInt32(dsAccount.Tables[0].Rows.Count);
				}
				return iNumAccount;
			}
			catch(Exception ex)
			{
				throw ex;
			}
			finally
			{
				if (Common.IsValidDataSet(dsAccount))
				{
					dsAccount.Dispose();
					dsAccount = null;
				}

			}
		}

		public void SetProgressBar(ProgressBar progressBar)
		{
			m_progressBar = progressBar;
		}

		/// <summary>
		/// Forwards to the main form. Before SetMainForm is called, this does nothing.
		/// </summary>
		public void IncrementProgressBar()
		{
			if (m_mainForm != null)
			{
				m_mainForm.IncrementProgressBar();
			}
		}


		public void SetMainForm(frmMain mainForm)
		{
			m_mainForm = mainForm;
		}
		
		#endregion


		#region Utility Methods

		/// <summary>
		/// Any conversion failure yields 0. For example, 200 gives 200, while 300 overflows and
		/// "abc" fails to parse, and both return 0.
		/// </summary>
		private byte ByteValue(object o)
		{
			byte result = 0;
			try {
				result = System.Convert.ToByte(o);
			}
			catch
			{
			}
			return result;
		}

		/// <summary>
		/// A numeric string is true when nonzero, so "0" gives false and "2" gives true. Otherwise
		/// "true" and "false" are matched ignoring case and surrounding spaces, and any other text
		/// gives false. A null argument throws at Trim.
		/// </summary>
		private bool StringToBool(string s)
		{
			if(Common.IsNumeric(s.Trim()))
			{
				if(Convert.ToInt32(s.Trim())==0)
					return false;
				else
					return true;
			}
			else
			{
				if(s.Trim().ToLower()=="false")
					return false;
				if(s.Trim().ToLower()=="true")
					return true;
			}
			return false;

		}

		/// <summary>
		/// Both strings use integrated Windows security with the given catalog and server, and the
		/// flag chooses the MSDataShape form that wraps SQLOLEDB. For example, server S and catalog
		/// E3 without the flag give Provider=SQLOLEDB;...;Initial Catalog=E3;Data Source=S.
		/// </summary>
		public string GetConnectionString(string dbServerName, bool bUseShapeProvider, string sDataBaseName)
		{
			string sqlConnectionString = "";
			string OleDBConnectionString = "";

			string sDBName = sDataBaseName;

			if(sqlConnectionString == null || OleDBConnectionString == null || sqlConnectionString.Length == 0 || OleDBConnectionString.Length == 0  ||
				sqlConnectionString.IndexOf(dbServerName) < 0 || OleDBConnectionString.IndexOf(dbServerName) < 0  )
			{
				sqlConnectionString = "Provider=SQLOLEDB;Integrated Security=SSPI;Persist Security Info=False;Initial Catalog=" + sDBName + ";Data Source=" + dbServerName;
				OleDBConnectionString = "Provider=MSDataShape;Integrated Security=SSPI;Persist Security Info=False;Initial Catalog=" + sDBName + ";Data Source=" + dbServerName + ";Data Provider=SQLOLEDB";
			}
			if(bUseShapeProvider)
				return OleDBConnectionString;
			else
				return sqlConnectionString;
		}

		/// <summary>
		/// Adds every source customer. The return is whatever the last completed AddCustomer call
		/// produced, or 0 when no call completed.
		/// </summary>
		public int ConvertAllCustomers(ErrorHandler objErrHandle)
		{
			return ConvertCustomer(false, 0, objErrHandle);
		}

		public int ConvertCustomer(int iOldCustomerID, ErrorHandler objErrHandle)
		{
			return ConvertCustomer(true, iOldCustomerID, objErrHandle);
		}

		/// <summary>
		/// Customers are read from the static temp source catalog. In single-ID mode, a -1 from
		/// AddCustomer is resolved by finding an exact ten-field match in the destination catalog
		/// and returning its PKID. In all-customers mode, -1 is returned as is. Per-row failures
		/// are logged and swallowed, so a single-ID caller gets 0 or -1 instead of an exception.
		/// </summary>
		private int ConvertCustomer(bool bConvertOldCustomerID, int iOldCustomerID, ErrorHandler objErrHandle)
		{
			string sqlStr;
            string sqlSourceConnStr = null;
            string sqlITIEDSourceConnStr = null;
			string sqlDestConnStr = null;
			sqlSourceConnStr = GetConnectionString(this.m_sourceServerName, false, m_ITIEDTmpsourceDatabase);
			sqlDestConnStr = GetConnectionString(this.m_destinationServerName, false, this.m_destinationDatabase);
			sqlITIEDSourceConnStr = GetConnectionString(this.m_sourceServerName, false, "E3");

			DataSet arstTnP = null;
			try
			{
				int newCustomerID = 0;
				
				sqlStr = "";
				if (bConvertOldCustomerID)
				{
					sqlStr = "SELECT * FROM TBLCUSTOMER WHERE PKID = " + iOldCustomerID;
				}
				else
				{
					sqlStr = "SELECT * FROM TBLCUSTOMER " ;
				}
				arstTnP = m_adoHelper.ExecuteDataset(sqlSourceConnStr, CommandType.Text, sqlStr);
				if (Common.IsValidDataSet(arstTnP))
				{
                    foreach (DataRow drTnP in arstTnP.Tables[0].Rows)
                    {
						try
						{
                            EDUIWorkflowInterfaces.ICustomer pCustomer = new __UIWorkFlow.CCustomer();

							pCustomer.LastName = drTnP["LASTNAME"].ToString();
							pCustomer.FirstName = drTnP["FIRSTNAME"].ToString();
							pCustomer.MiddleInitial = drTnP["MiddleInit"].ToString();
							pCustomer.Street = drTnP["STREET"].ToString();
							pCustomer.City = drTnP["CITY"].ToString();
							pCustomer.State = drTnP["STATE"].ToString();
							pCustomer.ZipCode = drTnP["ZIPCODE"].ToString();
							pCustomer.Country = drTnP["COUNTRY"].ToString();
							pCustomer.Phone = drTnP["PHONE"].ToString();
							pCustomer.Fax = drTnP["FAX"].ToString(); 
							pCustomer.CustomerAccount = drTnP["CustomerAccount"].ToString();
							pCustomer.CustomerClass = drTnP["CustomerClass"].ToString();
							pCustomer.UserDefined = drTnP["User_Def"].ToString();

							newCustomerID = __UIWorkFlow.__UIWorkFlow.Instance.AddCustomer(pCustomer);
							if (bConvertOldCustomerID)
							{
								if (newCustomerID == -1)
								{
									sqlStr = "";
									// The ten parameters bind by position to the ? markers, so
									// their order must match this WHERE clause. Account, class and
									// user-defined values are not compared. When no row matches,
									// Rows[0] throws and the failure is logged with newCustomerID
									// left at -1.
									sqlStr += "SELECT PKID FROM TBLCUSTOMER WHERE ";
									sqlStr = sqlStr + "LASTNAME = ? AND ";
									sqlStr = sqlStr + "FIRSTNAME = ? AND ";
									sqlStr = sqlStr + "MIDDLEINIT = ? AND ";
									sqlStr = sqlStr + "STREET = ? AND ";
									sqlStr = sqlStr + "CITY = ? AND ";
									sqlStr = sqlStr + "STATE = ? AND ";
									sqlStr = sqlStr + "ZIPCODE = ? AND ";
									sqlStr = sqlStr + "COUNTRY = ? AND ";
									sqlStr = sqlStr + "PHONE = ? AND ";
									sqlStr = sqlStr + "FAX = ?";

									DataSet dsTnP = m_adoHelper.ExecuteDataset(sqlDestConnStr, CommandType.Text, sqlStr,
										m_adoHelper.GetParameter("@LASTNAME", drTnP["LASTNAME"].ToString()),
										m_adoHelper.GetParameter("@FIRSTNAME", drTnP["FIRSTNAME"].ToString()),
										m_adoHelper.GetParameter("@MIDDLEINIT", drTnP["MiddleInit"].ToString()),
										m_adoHelper.GetParameter("@STREET", drTnP["STREET"].ToString()),
										m_adoHelper.GetParameter("@CITY", drTnP["CITY"].ToString()),
										m_adoHelper.GetParameter("@STATE", drTnP["STATE"].ToString()),
										m_adoHelper.GetParameter("@ZIPCODE", drTnP["ZIPCODE"].ToString()),
										m_adoHelper.GetParameter("@COUNTRY", drTnP["COUNTRY"].ToString()),
										m_adoHelper.GetParameter("@PHONE", drTnP["PHONE"].ToString()),
										m_adoHelper.GetParameter("@FAX", drTnP["FAX"].ToString()));

									newCustomerID = System.Convert.ToInt32(dsTnP.Tables[0].Rows[0][0]);
								}
							}
						}
						catch(Exception ex)
						{
							objErrHandle = new ErrorHandler();
							objErrHandle.ValidAccount=true;
							objErrHandle.WriteErrorLog("ITIED", "N/A", "Failed to convert customer " + drTnP["LASTNAME"].ToString() + ":" + ex.Message);
						}
					}
					return newCustomerID;
				}else
				return newCustomerID;
			}
			finally
			{
				if (Common.IsValidDataSet(arstTnP))
				{
					arstTnP.Dispose();
					arstTnP = null;
				}
			}
		}

		/// <summary>
		/// Looks up one source folder and adds it by name and description. A -1 from
		/// AddAccountFolder is resolved by finding the destination folder with the same name. The
		/// result is 0 when the source has no folder with that PKID, and -1 when the add reports -1
		/// and no name matches. Exceptions propagate, and in ConvertAccounts they fail the current
		/// row.
		/// </summary>
		public int ConvertAccountFolder(int iOldFolderID)
		{
			string sqlStr;
            string sqlSourceConnStr = null;
            string sqlITIEDSourceConnStr = null;
			string sqlDestConnStr = null;
			sqlSourceConnStr = GetConnectionString(this.m_sourceServerName, false, m_ITIEDTmpsourceDatabase);
			sqlDestConnStr = GetConnectionString(this.m_destinationServerName, false, this.m_destinationDatabase);
			sqlITIEDSourceConnStr = GetConnectionString(this.m_sourceServerName, false, "E3");

			DataSet dsFolder = null;
			try
			{
				int iNewFolderID = 0;

				sqlStr = "";
				sqlStr = "SELECT * FROM TBLFOLDER WHERE PKID = " + iOldFolderID;
				dsFolder = m_adoHelper.ExecuteDataset(sqlSourceConnStr, CommandType.Text, sqlStr);

				if (Common.IsValidDataSet(dsFolder))
				{
                    foreach (DataRow drFolder in dsFolder.Tables[0].Rows)
                    {

                        EDUIWorkflowInterfaces.IAccountFolder pAcFolder = new __UIWorkFlow.CAccountFolder();
					
						pAcFolder.Name = drFolder["FOLDERNAME"].ToString();
						pAcFolder.Description = drFolder["DESCRIPTION"].ToString();
						iNewFolderID = __UIWorkFlow.__UIWorkFlow.Instance.AddAccountFolder(pAcFolder);
						if (iNewFolderID == -1)
						{
							sqlStr = "SELECT PKID FROM TBLFOLDER WHERE FOLDERNAME = ?";

							DataSet dsExistingFolder = m_adoHelper.ExecuteDataset(sqlDestConnStr, CommandType.Text, sqlStr,
								m_adoHelper.GetParameter("@FOLDERNAME", drFolder["FOLDERNAME"].ToString()));
							if (Common.IsValidDataSet(dsExistingFolder))
							{
								iNewFolderID = System.Convert.ToInt32(dsExistingFolder.Tables[0].Rows[0][0]);
							}
						}
					}
				}
				return iNewFolderID;
			}
			finally
			{
				if (Common.IsValidDataSet(dsFolder))
				{
					dsFolder.Dispose();
					dsFolder = null;
				}
			}

		
		}
		
		/// <summary>
		/// Adds every source folder and discards the IDs from AddAccountFolder, so a -1 is not
		/// followed by a lookup. A failing row is logged and the loop continues, while a failure of
		/// the folder query itself propagates.
		/// </summary>
		public void ConvertAllAccountFolders(ErrorHandler objErrHandle)
		{
			string sqlStr;
            string sqlSourceConnStr = null;
			string sqlDestConnStr = null;
			sqlSourceConnStr = GetConnectionString(this.m_sourceServerName, false, m_ITIEDTmpsourceDatabase);
			sqlDestConnStr = GetConnectionString(this.m_destinationServerName, false, this.m_destinationDatabase);

			string sqlITIEDSourceConnStr = GetConnectionString(this.m_destinationServerName, false, "E3");
			
			DataSet dsFolder = null;
			try
			{
				sqlStr = "";
				sqlStr = "SELECT * FROM TBLFOLDER ";
				dsFolder = m_adoHelper.ExecuteDataset(sqlSourceConnStr, CommandType.Text, sqlStr);
                foreach (DataRow drFolder in dsFolder.Tables[0].Rows)
                {
					try
					{
                        EDUIWorkflowInterfaces.IAccountFolder pAcFolder = new __UIWorkFlow.CAccountFolder();
						pAcFolder.Name = drFolder["FOLDERNAME"].ToString();
						pAcFolder.Description = drFolder["DESCRIPTION"].ToString();
						__UIWorkFlow.__UIWorkFlow.Instance.AddAccountFolder(pAcFolder);
					}
					catch(Exception ex)
					{
						objErrHandle = new ErrorHandler();
						objErrHandle.ValidAccount=true;
						objErrHandle.WriteErrorLog ("ITIED", "N/A", "Failed to convert folder : " + ex.Message);
					}
				}
			}
			finally
			{
				if (Common.IsValidDataSet(dsFolder))
				{
					dsFolder.Dispose();
					dsFolder = null;
				}
			}
		}


		/// <summary>
		/// Follows the folder pattern but matches on MAPPINGVALUE. A -1 from AddAccountExtension is
		/// replaced by the PKID of the destination extension with the same mapping value, if one
		/// exists. With no source row the result is 0, and exceptions are rethrown to the caller.
		/// </summary>
		public int ConvertAccountExt(int iOldExtensionID)
		{
			
			string sqlStr;
            string sqlSourceConnStr = null;
			string sqlDestConnStr = null;
			sqlSourceConnStr = GetConnectionString(this.m_sourceServerName, false, m_ITIEDTmpsourceDatabase);
			sqlDestConnStr = GetConnectionString(this.m_destinationServerName, false, this.m_destinationDatabase);

			string sqlITIEDSourceConnStr = GetConnectionString(this.m_sourceServerName, false, "E3");
			
			DataSet dsExtension = null;
			int iNewExtensionID = 0;
			
			try
			{
				sqlStr = "";
				sqlStr = "SELECT * FROM tblAccountExtension WHERE PKID = " + iOldExtensionID;

				DataSet arstTnP = m_adoHelper.ExecuteDataset(sqlSourceConnStr, CommandType.Text, sqlStr);
                foreach (DataRow drTnP in arstTnP.Tables[0].Rows)
                {

                    EDUIWorkflowInterfaces.IAccountExtension pExActExs = new __UIWorkFlow.CAccountExtension();

					pExActExs.Extension = drTnP["EXTENSION"].ToString();
					pExActExs.PanelExtensionValue = drTnP["MAPPINGVALUE"].ToString();
					pExActExs.Description = drTnP["DESCRIPTION"].ToString();
					iNewExtensionID = __UIWorkFlow.__UIWorkFlow.Instance.AddAccountExtension(pExActExs);
					if (iNewExtensionID == -1)
					{

						sqlStr = "";
						sqlStr += "SELECT PKID FROM TBLACCOUNTEXTENSION WHERE ";
						sqlStr = sqlStr + "MAPPINGVALUE = ?";

						DataSet dsTnP = m_adoHelper.ExecuteDataset(sqlDestConnStr, CommandType.Text, sqlStr,
							m_adoHelper.GetParameter("@MAPPINGVALUE", drTnP["MAPPINGVALUE"].ToString()));
						if (Common.IsValidDataSet(dsTnP))
						{
							iNewExtensionID = System.Convert.ToInt32(dsTnP.Tables[0].Rows[0][0]);
						}
					}
				}
				return iNewExtensionID;

			}
			catch(Exception ex)
			{
				throw ex;
			}
			finally
			{
				if (Common.IsValidDataSet(dsExtension))
				{
					dsExtension.Dispose();
					dsExtension = null;
				}
			}
		}

		/// <summary>
		/// Unlike the folder version, this checks the query result before looping. It logs per-row
		/// failures tagged with the extension text, and it logs query failures before rethrowing
		/// them.
		/// </summary>
		public void ConvertAllAccountExt(ErrorHandler objErrHandle)
		{
			string sqlStr;
            string sqlSourceConnStr = null;
			string sqlDestConnStr = null;
			sqlSourceConnStr = GetConnectionString(this.m_sourceServerName, false, m_ITIEDTmpsourceDatabase);
			sqlDestConnStr = GetConnectionString(this.m_destinationServerName, false, this.m_destinationDatabase);

			string sqlITIEDSourceConnStr = GetConnectionString(this.m_sourceServerName, false, "E3");
			
			DataSet dsExtension = null;

			try
			{
				sqlStr = "SELECT * FROM tblAccountExtension";
				dsExtension = m_adoHelper.ExecuteDataset(sqlSourceConnStr, CommandType.Text, sqlStr);
                if (Common.IsValidDataSet(dsExtension))
                {
                    foreach (DataRow dr in dsExtension.Tables[0].Rows)
                    {
						try
						{

                            EDUIWorkflowInterfaces.IAccountExtension pExActEx = new __UIWorkFlow.CAccountExtension();
							pExActEx.Extension = dr["EXTENSION"].ToString();
							pExActEx.PanelExtensionValue = dr["MAPPINGVALUE"].ToString();
							pExActEx.Description = dr["DESCRIPTION"].ToString();
							__UIWorkFlow.__UIWorkFlow.Instance.AddAccountExtension(pExActEx);
						}
						catch(Exception ex)
						{
							objErrHandle = new ErrorHandler();
							objErrHandle.ValidAccount=true;
							objErrHandle.WriteErrorLog ("ITIED", dr["EXTENSION"].ToString(), ex.Message);
						}
					}
				}

			}
			catch(Exception ex)
			{
				objErrHandle = new ErrorHandler();
				objErrHandle.ValidAccount=true;
				objErrHandle.WriteErrorLog ("ITIED", "", ex.Message);
				throw ex;
			}
			finally
			{
				if (Common.IsValidDataSet(dsExtension))
				{
					dsExtension.Dispose();
					dsExtension = null;
				}
			}
		}


		/// <summary>
		/// Copies each operator with its group memberships and, for each group, that group's rights
		/// from TBLGROUPRIGHT, then adds the operator in one call. Group and right IDs are copied
		/// from the source unchanged, not mapped. There is no per-row catch, so one failing
		/// operator stops the remaining rows and the exception reaches the caller.
		/// </summary>
		public void ConvertAllOperators()
		{
			string sqlStr;
            string sqlSourceConnStr = null;
			sqlSourceConnStr = GetConnectionString(this.m_sourceServerName, false, m_ITIEDTmpsourceDatabase);
			
			DataSet arstTnP = null;
			
			try
			{

				sqlStr = "SELECT * FROM TBLOPERATOR ";

				arstTnP = m_adoHelper.ExecuteDataset(sqlSourceConnStr, CommandType.Text, sqlStr);
				if (Common.IsValidDataSet(arstTnP))
                    foreach (DataRow drTnP in arstTnP.Tables[0].Rows)
                    {

                        EDUIWorkflowInterfaces.IOperator pOperator = new __UIWorkFlow.COperator();
						int iOldID = System.Convert.ToInt32(drTnP["PKID"]);
						pOperator.OperatorName = drTnP["OPERATORNAME"].ToString();
						pOperator.UserName = drTnP["USERNAME"].ToString();
						pOperator.Password = drTnP["PASSWORD"].ToString();
						// These casts need ACTIVE and CHANGEPWD to be boolean columns. A DBNull
						// value throws InvalidCastException and ends the whole operator
						// conversion.
						pOperator.Active = (bool)drTnP["ACTIVE"];
						pOperator.ChangePassword = (bool)drTnP["CHANGEPWD"];
						pOperator.Description = drTnP["DESCRIPTION"].ToString();

						//Get Operator Group


						EDUIWorkflowInterfaces.IUserGroups pUserGroups = new __UIWorkFlow.CUserGroups();
                        // A new group, rights collection and right object are created for each
                        // row, so each Add inserts its own instance and every group keeps its
                        // own rights collection.
                        EDUIWorkflowInterfaces.IUserGroup pUserGroup = new __UIWorkFlow.CUserGroup();
                        EDUIWorkflowInterfaces.IUserRight pUserRight = new __UIWorkFlow.CUserRight();
                        EDUIWorkflowInterfaces.IUserRights pUserRights = new __UIWorkFlow.CUserRights();

						sqlStr = "SELECT * FROM TBLOPERATORGROUP WHERE OPERATORID = " + iOldID;
						DataSet dsTnP = m_adoHelper.ExecuteDataset(sqlSourceConnStr, CommandType.Text, sqlStr);
						foreach (DataRow drTnP2 in dsTnP.Tables[0].Rows)
						{
							int tmpOldUserGroup = System.Convert.ToInt32(drTnP2["USERGROUPID"]);
							pUserGroup = new __UIWorkFlow.CUserGroup();
							pUserRights = new __UIWorkFlow.CUserRights();

							//Now Get Right for Each Group

							sqlStr = "SELECT * FROM TBLGROUPRIGHT WHERE USERGROUPID = " + tmpOldUserGroup;

							// Each group's rights list holds one entry per TBLGROUPRIGHT row for
							// that group. A group with no rows gets an empty list but is still
							// added.
							foreach (DataRow drTnP3 in m_adoHelper.ExecuteDataset(sqlSourceConnStr, CommandType.Text, sqlStr).Tables[0].Rows)
							{
                                pUserRight = new __UIWorkFlow.CUserRight();
                                pUserRight.ID = System.Convert.ToInt32(drTnP3["USERRIGHTID"]);
                                pUserRights.Add(pUserRight);
							}

                            pUserGroup.ID = tmpOldUserGroup;
                            pUserGroup.Rights = pUserRights;
                            pUserGroups.Add(pUserGroup);
						}
						pOperator.UserGroups = pUserGroups;
						__UIWorkFlow.__UIWorkFlow.Instance.AddOperator(pOperator);
					}

			}
			catch(Exception ex)
			{
				throw ex;
			}
			finally
			{
				if (Common.IsValidDataSet(arstTnP))
				{
					arstTnP.Dispose();
					arstTnP = null;
				}
			}
		}
		#endregion
    }
}
