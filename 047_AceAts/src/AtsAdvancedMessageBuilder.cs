/*
 * Combines several protocol packets of one kind into a single aggregate packet, sized against a
 * maximum read from the factory's driver attributes. The constructor picks a leading stub and a
 * packet check from the template. Add validates each message and then calls the current aggregate
 * delegate, which moves from the first-message step to the second-message step and then to the
 * next-message step. A running limit total is kept alongside the data, and ToMessage turns what
 * has been built into a message through the factory.
 */
using System;

namespace Ace.Ats
{
	internal sealed class AtsAdvancedMessageBuilder : IMessageBuilder
	{
		delegate bool AggregateMessage(int limit, byte[] packet);

		readonly IMessageFactory factory;
		readonly int maximumSizeAndLimit;
		readonly byte[] stub;
		readonly Predicate<byte[]> isPacketValid;

		/// <summary>
		/// Holds the step for the next Add; it is replaced after the first and the second accepted
		/// message.
		/// </summary>
		AggregateMessage aggregate;
		byte[] aggregatedData;
		/// <summary>
		/// Stays -1 until the first message is accepted; after that it holds the running limit
		/// total that AggregateLimit checks.
		/// </summary>
		int limit = -1;

		internal AtsAdvancedMessageBuilder(IMessageFactory factory, byte[] template)
		{
			this.factory = factory;
			this.maximumSizeAndLimit = int.Parse(this.factory.Driver.Attributes["$mps"]);
			this.aggregate = AggregateFirstMessage;

			if (true == RpcUtilities.CheckIfPacketStartsWith(template, RpcUtilities.CallAgregateStub, RpcUtilities.CallAgregateStub.Length))
			{
				this.isPacketValid = IsOutputMessageAcceptable;
				this.stub = RpcUtilities.CallAgregateStub;
			}
			else if (true == RpcUtilities.CheckIfPacketStartsWith(template, RpcUtilities.EventAgregateStub, RpcUtilities.EventAgregateStub.Length))
			{
				this.isPacketValid = IsInputMessageAcceptable;
				this.stub = RpcUtilities.EventAgregateStub;
			}
			else if (true == RpcUtilities.CheckIfPacketStartsWith(template, RpcUtilities.ReturnAgregateStub, RpcUtilities.ReturnAgregateStub.Length))
			{
				this.isPacketValid = IsInputMessageAcceptable;
				this.stub = RpcUtilities.ReturnAgregateStub;
			}
			else
				throw new ArgumentException(Resources.TheValueIsNotSupported, "template");
		}

		bool IMessageBuilder.Add(IMessage message, int limit)
		{
			if (null == message)
				throw new ArgumentNullException("message");

			if (false == ReferenceEquals(this.factory, message.Factory))
				throw new ArgumentException(Resources.InvalidMessageType, "message");

			byte[] packet = Utilities.GetPacket(message, RpcUtilities.IsProtocolValid);

			if (false == this.isPacketValid(packet))
				throw new ArgumentException(Resources.InvalidMessageType, "message");

			// A false result leaves the data, the limit and the current step unchanged.
			return this.aggregate(limit, packet);
		}

		IMessage IMessageBuilder.ToMessage()
		{
			var data = this.aggregatedData;

			// Null until a first message is accepted. After only one Add, the data is that single
			// packet, without any stub.
			if (data == null)
				return null;

			return Utilities.AnalyseResult(this.factory, data);
		}

		static bool IsOutputMessageAcceptable(byte[] packet)
		{
			return RpcUtilities.FirstByteInCall == packet[0] && false == RpcUtilities.CheckIfPacketStartsWith(packet, RpcUtilities.CallAgregateStub, RpcUtilities.CallAgregateStub.Length);
		}

		static bool IsInputMessageAcceptable(byte[] packet)
		{
			return RpcUtilities.FirstByteInAnswer == packet[0] && false == RpcUtilities.CheckIfPacketStartsWith(packet, RpcUtilities.ReturnAgregateStub, RpcUtilities.ReturnAgregateStub.Length) || RpcUtilities.FirstByteInFault == packet[0] && packet.Length == 5;
		}

		/// <summary>
		/// Appends packet without its first byte, preceded by a length prefix: one 0xff for each
		/// full 255 bytes, then the rest. For example, a 301-byte packet gives 300 bytes of payload
		/// and the prefix 0xff, 45. A fault packet gets a prefix of 0, but its bytes are still
		/// copied.
		/// </summary>
		static byte[] Join(byte[] joinedPackets, byte[] packet)
		{
			int totalSize = packet.Length - 1;
			int remainder = packet[0] == RpcUtilities.FirstByteInFault ? 0 : totalSize;
			int sizeSize = 1+ remainder / 0xff;
			int sizeTotal = joinedPackets.Length;

			var result = new byte[sizeTotal + sizeSize + totalSize];

			Buffer.BlockCopy(joinedPackets, 0, result, 0, sizeTotal);

			while (remainder >= 0xff)
			{
				result[sizeTotal++] = 0xff;
				remainder -= 0xff;
			}			

			result[sizeTotal++] = (byte)remainder;

			Buffer.BlockCopy(packet, 1, result, sizeTotal, totalSize);

			return result;
		}

		int AggregateLimit(int limit)
		{
			// When this.limit is -1 (first message), limit must be 0 or at least 3. When it is 0,
			// the aggregate stays unlimited, so later limits must also be 0. Otherwise later
			// limits must be at least 3 and are added to the total.
			switch (this.limit)
			{
				case -1:
					if (0 != limit && 3 > limit)
						throw new ArgumentException(Resources.TheValueIsOutOfRange, "limit");
					return limit;

				default:
					if (3 > limit)
						throw new ArgumentException(Resources.TheValueIsOutOfRange, "limit");
					return this.limit + limit;

				case 0:					
					if (0 != limit)
						throw new ArgumentException(Resources.TheValueIsOutOfRange, "limit");
					return 0;
			}
		}
		
		bool AggregateFirstMessage(int limit, byte[] packet)
		{
			limit = AggregateLimit(limit);

			// When the maximum is exceeded, nothing is stored and this step stays current.
			if (limit > maximumSizeAndLimit)
				return false;

			this.limit = limit;
			this.aggregatedData = packet;
			this.aggregate = AggregateSecondMessage;

			return true;
		}

		bool AggregateSecondMessage(int limit, byte[] packet)
		{
			// A non-zero limit gets 4 added for the second message only. For example, stored 10
			// and given 5 gives 10 + 9 = 19.
			limit = AggregateLimit(0 == limit ? limit : limit + 4);

			if (limit > maximumSizeAndLimit)
				return false;

			// The stub goes in front only at this point, so the first packet gets its length
			// prefix at the same time as the second.
			var aggregatedData = Join(Join(this.stub, this.aggregatedData), packet);

			if (aggregatedData.Length > maximumSizeAndLimit)
				return false;

			this.limit = limit;
			this.aggregate = AggregateNextMessage;
			this.aggregatedData = aggregatedData;

			return true;
		}

		bool AggregateNextMessage(int limit, byte[] packet)
		{
			limit = AggregateLimit(limit);

			if (limit > maximumSizeAndLimit)
				return false;

			var aggregatedData = Join(this.aggregatedData, packet);

			if (aggregatedData.Length > maximumSizeAndLimit)
				return false;

			this.limit = limit;
			this.aggregatedData = aggregatedData;

			return true;
		}
	}
}
