/*
 * Follows one TCP conversation between a client endpoint and a server endpoint and turns its
 * captured packets back into ordered byte streams. ProcessPacket drives a small state machine. A
 * SYN moves it from None to SynSent. The server's SYN+ACK fixes both endpoints and both starting
 * sequence numbers and raises Connected. From then on, RST+ACK or FIN raises Disconnected, while
 * ACK and PSH+ACK payloads go through ProcessDataPacket. Each direction keeps its own expected
 * sequence number and its own cache of early packets, so BytesTransferred sees payloads only in
 * sequence order.
 */
using System;
using System.Net;
using System.Collections;
using System.Runtime.CompilerServices;
using WinPcap;

namespace SoapTrace.Core.Communication
{
	public class TcpConnection
	{
		/// <summary>
		/// Starts in None whatever numbers are passed. The SYN+ACK handler later overwrites both
		/// endpoints and both sequence numbers, so until then only the endpoints given here matter,
		/// through IsMatchingPacket.
		/// </summary>
		[CLSCompliant(false)]
		public TcpConnection(IPEndPoint client, uint clientSequenceNumber, IPEndPoint server, uint serverSequenceNumber) 
		{
			ServerIPAddress = server;
			ClientIPAddress = client;
			ServerSequenceNumber = serverSequenceNumber;
			ClientSequenceNumber = clientSequenceNumber;
			State = TcpState.None; 
		}

		public IPEndPoint ServerIPAddress
		{
			get { return m_ServerIPAddress; }
			set { m_ServerIPAddress = value; }
		}

		[CLSCompliant(false)]
		public uint ServerSequenceNumber
		{
			get { return m_ServerSequenceNumber; }
			set { m_ServerSequenceNumber = value; }
		}

		public IPEndPoint ClientIPAddress
		{
			get { return m_ClientIPAddress; }
			set { m_ClientIPAddress = value; }
		}

		[CLSCompliant(false)]
		public uint ClientSequenceNumber
		{
			get { return m_ClientSequenceNumber; }
			set { m_ClientSequenceNumber = value; }
		}

		public TcpState State
		{
			get { return m_TcpState; }
			set { m_TcpState = value; }
		}

		/// <summary>
		/// The attribute applies to the generated add and remove accessors, which lock on the
		/// instance while subscribers change.
		/// </summary>
		[method: MethodImpl(MethodImplOptions.Synchronized)] 
		public event TcpCommunicationEventHandler BytesTransferred;

		[method: MethodImpl(MethodImplOptions.Synchronized)] 
		public event TcpCommunicationEventHandler Connected;

		/// <summary>
		/// Raised with the closing packet's own source and destination, so either side may appear
		/// as source.
		/// </summary>
		[method: MethodImpl(MethodImplOptions.Synchronized)] 
		public event TcpCommunicationEventHandler Disconnected;

		/// <summary>
		/// These flag tests compare the whole control value for equality, so a packet carrying any
		/// extra flag fails them. IsFinPacket differs and tests the FIN bit alone.
		/// </summary>
		public static bool IsSynPacket(TcpPacket packet)
		{
			bool result = false;

			TcpControlTypes controlFlags = (TcpControlTypes)packet.ControlFlag;

			if (controlFlags == TcpControlTypes.Syn)
			{
				result = true;
			}

			return result;
		}

		public static bool IsSynAckPacket(TcpPacket packet)
		{
			bool result = false;

			TcpControlTypes controlFlags = (TcpControlTypes)packet.ControlFlag;

			if (controlFlags == TcpControlTypes.SynAck)
			{
				result = true;
			}

			return result;
		}

		public static bool IsAckPacket(TcpPacket packet)
		{
			bool result = false;

			TcpControlTypes controlFlags = (TcpControlTypes)packet.ControlFlag;

			if (controlFlags == TcpControlTypes.Ack)
			{
				result = true;
			}

			return result;
		}

		public static bool IsRstAckPacket(TcpPacket packet)
		{
			bool result = false;

			TcpControlTypes controlFlags = (TcpControlTypes)packet.ControlFlag;

			if (controlFlags == TcpControlTypes.RstAck)
			{
				result = true;
			}

			return result;
		}

		public static bool IsFinPacket(TcpPacket packet)
		{
			bool result = false;

			TcpControlTypes controlFlags = (TcpControlTypes)packet.ControlFlag;

			// Bit test, so FIN combined with other flags, such as FIN+ACK, still counts.
			if ((controlFlags & TcpControlTypes.Fin) > 0)
			{
				result = true;
			}

			return result;
		}

		public static bool IsPshAckPacket(TcpPacket packet)
		{
			bool result = false;

			TcpControlTypes controlFlags = (TcpControlTypes)packet.ControlFlag;

			if (controlFlags == TcpControlTypes.PshAck)
			{
				result = true;
			}

			return result;
		}
		
		/// <summary>
		/// True when testSequenceNumber lies in the half-open window [start, start + range) of the
		/// wrapping 32-bit space. When the end wraps, the window is everything from start upward
		/// plus everything below the wrapped end. For example, start 0xFFFFF000 with range 0xFFFF
		/// wraps to 0xEFFF, so 0x10 is inside. A range of zero gives an empty window.
		/// </summary>
		[CLSCompliant(false)]
		public static bool IsSequenceNumberInRange(uint testSequenceNumber, uint rangeStartSequenceNumber, uint range)
		{	
			bool result = false;

			if (IsRolloverRange(rangeStartSequenceNumber, range))
			{
				// sequence number may have rolled over
				if (testSequenceNumber >= rangeStartSequenceNumber ||
					testSequenceNumber < (rangeStartSequenceNumber + range))
				{	
					// rollover
					result = true;
				}
			}
			else if (testSequenceNumber >= rangeStartSequenceNumber &&
				     testSequenceNumber < (rangeStartSequenceNumber + range))
			{
				result = true;
			}

			return result;
		}

		/// <summary>
		/// Matches in either direction by full endpoint, address and port, so the same two hosts on
		/// another port pair do not match.
		/// </summary>
		public bool IsMatchingPacket(TcpPacket packet)
		{
			bool result = false;

			if (m_ClientIPAddress.Equals(packet.SourceAddress))
			{
				if (m_ServerIPAddress.Equals(packet.DestinationAddress))
				{
					result = true;
				}
			}
			else if (m_ClientIPAddress.Equals(packet.DestinationAddress) &&
					 m_ServerIPAddress.Equals(packet.SourceAddress))
			{
				result = true;
			}

			return result;
		}

		public void ProcessPacket(TcpPacket packet)
		{
			// Packets that do not fit the current state change nothing: a SYN+ACK in None or a
			// repeated SYN in SynSent is ignored.
			switch(m_TcpState)
			{	
				case TcpState.None:	     	
					if (IsSynPacket(packet))
					{
						m_TcpState = TcpState.SynSent;
					}
					break;

				case TcpState.SynSent:
					// The SYN+ACK travels from server to client. Its destination is therefore the
					// client, its acknowledgement number is the client's next byte, and its
					// sequence number plus one is the server's first data byte, because the SYN
					// uses one position. Example: seq 5000 and ack 1001 give server 5001 and
					// client 1001.
					if (IsSynAckPacket(packet))
					{
						SetClientConnectedState(packet.AcknowledgementNumber,
												packet.DestinationAddress,
												packet.SequenceNumber + 1, 
												packet.SourceAddress);
						
						OnConnected(packet.DestinationAddress, packet.SourceAddress);
					}
					break;
	
				case TcpState.SynReceived:
					if (IsRstAckPacket(packet) || IsFinPacket(packet))
					{
						// logoff
						m_TcpState = TcpState.None;
						
						OnDisconnected(packet.SourceAddress, packet.DestinationAddress);
					}

					// Bare acknowledgements also pass here; ProcessDataPacket drops them because
					// their payload is empty.
					if (IsPshAckPacket(packet) || IsAckPacket(packet))
					{
						ProcessDataPacket(packet);
					}

					break;
			}
		}

		protected void OnBytesTransferred(IPEndPoint sourceAddress, 
			                              IPEndPoint destinationAddress,
										  byte[] bytes)
		{
			if (BytesTransferred != null)
			{
				TcpCommunicationEventArgs tcpCommArgs = 
					new TcpCommunicationEventArgs(sourceAddress, destinationAddress, bytes);
				BytesTransferred(this, tcpCommArgs);
			}
		}

		protected void OnConnected(IPEndPoint sourceAddress, IPEndPoint destinationAddress)
		{
			if (Connected != null)
			{
				TcpCommunicationEventArgs tcpCommArgs = 
					new TcpCommunicationEventArgs(sourceAddress, destinationAddress);
				Connected(this, tcpCommArgs);
			}
		}

		protected void OnDisconnected(IPEndPoint sourceAddress, IPEndPoint destinationAddress)
		{
			if (Disconnected != null)
			{
				TcpCommunicationEventArgs tcpCommArgs = 
					new TcpCommunicationEventArgs(sourceAddress, destinationAddress);
				Disconnected(this, tcpCommArgs);
			}
		}

		/// <summary>
		/// Sends a nonempty payload to the cache and counter of the side that sent it, passing the
		/// counter field by ref so the shared helper advances the right one. Packets from neither
		/// endpoint are ignored.
		/// </summary>
		private void ProcessDataPacket(TcpPacket packet)
		{
			if (packet.GetDataBytes().Length > 0)
			{
				if (packet.SourceAddress.Equals(ClientIPAddress))
				{
					ProcessDataPacket(packet, m_CachedClientPackets, ref m_ClientSequenceNumber);
				}
				else if (packet.SourceAddress.Equals(ServerIPAddress))
				{
					ProcessDataPacket(packet, m_CachedServerPackets, ref m_ServerSequenceNumber);
				}
			}
		}

		/// <summary>
		/// First, a packet starting exactly at the expected number is delivered. Otherwise, one
		/// starting within the cache window ahead is cached, and one whose span contains the
		/// expected number is trimmed. Anything else, such as a packet wholly behind, is dropped.
		/// Example: expected 1000, a packet at 1500 is cached. A 500-byte packet at 1000 is then
		/// delivered, expected becomes 1500, and the drain delivers the cached one.
		/// </summary>
		private void ProcessDataPacket(TcpPacket packet, ArrayList cachedPackets,
			                           ref uint sequenceNumber)
		{	
			if (sequenceNumber == packet.SequenceNumber)
			{
				int length = packet.GetDataBytes().Length;
				sequenceNumber = sequenceNumber + (uint)length;
				
				OnBytesTransferred(packet.SourceAddress, 
					packet.DestinationAddress, 
					packet.GetDataBytes());

				if(cachedPackets.Count > 0)
				{
					ProcessCachedPackets(cachedPackets, ref sequenceNumber);
				}
			}
			else
			{
				if (IsInRange(packet.SequenceNumber, sequenceNumber))
				{
					cachedPackets.Add(packet);
				}
				else if (IsMergedDataPacket(sequenceNumber, 
					                        packet.SequenceNumber, 
					                        (uint)packet.GetDataBytes().Length))
				{
					ProcessMergedDataPacket(packet, cachedPackets, ref sequenceNumber);
				}
	
			}
		}

		private void SetClientConnectedState(uint clientSequenceNumber, 
											 IPEndPoint clientAddress, 
											 uint serverSequenceNumber, 
											 IPEndPoint serverAddress)
		{
			m_TcpState = TcpState.SynReceived;
			m_ClientSequenceNumber = clientSequenceNumber;
			m_ClientIPAddress = clientAddress;
		
			m_ServerIPAddress = serverAddress;
			m_ServerSequenceNumber = serverSequenceNumber;
		}

		/// <summary>
		/// One pass in list order delivers each entry starting at the running expected number, so
		/// entries stored in ascending order drain in one call. The cleanup then drops entries no
		/// longer inside the window ahead, including delivered ones, whose start now lies behind.
		/// </summary>
		private void ProcessCachedPackets(ArrayList cachedPackets, ref uint sequenceNumber)
		{
			// process cached packets
			for (int i = 0; i < cachedPackets.Count; i++)
			{
				TcpPacket currentPacket = (TcpPacket)cachedPackets[i];

				if (sequenceNumber == currentPacket.SequenceNumber)
				{
					int length = currentPacket.GetDataBytes().Length;
					sequenceNumber = sequenceNumber + (uint)length;
				
					OnBytesTransferred(currentPacket.SourceAddress, 
						               currentPacket.DestinationAddress, 
						               currentPacket.GetDataBytes());
				}
			}

			// remove unwanted cached packets
			int numItemsFromEnd = cachedPackets.Count;
			int itemCount = numItemsFromEnd;

			// Walks from the end, so each Remove shifts only entries already visited.
			for (int i = 0; i < itemCount; i++)
			{
				--numItemsFromEnd;

				TcpPacket item = (TcpPacket)cachedPackets[numItemsFromEnd];

				if (!IsInRange(item.SequenceNumber, sequenceNumber))
				{
					cachedPackets.Remove(item);
				}
			}
		}

		private bool IsInRange(uint testSequenceNumber, uint currentSequenceNumber)
		{ 
			return IsSequenceNumberInRange(testSequenceNumber, currentSequenceNumber, m_CachedSequenceNumberRange);
		}

		/// <summary>
		/// In unchecked arithmetic a wrapped sum is smaller than the start: 0xFFFFFFF0 + 0x20 gives
		/// 0x10.
		/// </summary>
		private static bool IsRolloverRange(uint sequenceNumber, uint range)
		{ 
			bool result = false;

			if (sequenceNumber + range < sequenceNumber)
			{
				result = true;
			}

			return result;
		}

		/// <summary>
		/// True when the expected number falls inside the packet's span [seq, seq + length),
		/// meaning the packet repeats some delivered bytes but also carries new ones.
		/// </summary>
		private static bool IsMergedDataPacket(uint nextSequenceNumber, uint packetSequenceNumber,
			                                    uint packetLength)
		{
			return IsSequenceNumberInRange(
				nextSequenceNumber,
				packetSequenceNumber, 
				packetLength);
		}

		/// <summary>
		/// Delivers only the bytes at or past the expected number. Example: with expected 1000 and
		/// a 300-byte packet at 900, the first 100 bytes are skipped, the last 200 are copied from
		/// offset 100, and expected becomes 1200.
		/// </summary>
		private void ProcessMergedDataPacket(TcpPacket packet, ArrayList cachedPackets, 
			                                 ref uint sequenceNumber)
		{
			// process packet data
			uint packetDataLength = (uint)packet.GetDataBytes().Length;
			uint newPayloadLength = packetDataLength - (sequenceNumber - packet.SequenceNumber);
			byte[] mergedPayload = new byte[newPayloadLength];
						
			Array.Copy(packet.GetDataBytes(), 
				packetDataLength - newPayloadLength,
				mergedPayload, 0, 
				newPayloadLength);
						
			sequenceNumber = sequenceNumber + newPayloadLength;

			OnBytesTransferred(packet.SourceAddress, 
				packet.DestinationAddress, 
				mergedPayload);
		
			// process cached packets
			if (cachedPackets.Count > 0)
			{
			   ProcessCachedPackets(cachedPackets, ref sequenceNumber);
			}
		}

		private IPEndPoint m_ServerIPAddress;
		private uint m_ServerSequenceNumber;
		private IPEndPoint m_ClientIPAddress;
		private uint m_ClientSequenceNumber;

		private TcpState m_TcpState;

		/// <summary>
		/// Per-direction holding lists for packets that arrived ahead of the expected number. They
		/// hold only nonempty payloads, because ProcessDataPacket filters empty ones first.
		/// </summary>
		private ArrayList m_CachedServerPackets = new ArrayList();
		private ArrayList m_CachedClientPackets = new ArrayList();

		/// <summary>
		/// Size of the caching window ahead of the expected number: 65535 positions.
		/// </summary>
		private uint m_CachedSequenceNumberRange = ushort.MaxValue;
	}
}
