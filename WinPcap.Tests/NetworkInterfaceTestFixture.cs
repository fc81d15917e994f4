/*
 * Tests NetworkInterface equality and its open/close life cycle. SetUp builds three interfaces
 * with the same Description, Name, IsLoopback and DataLinkLayerType. Each mismatch test changes
 * one of those fields on the third, so Equals must compare every one of them. The open and close
 * tests use the first interface named in the test configuration, so that device must be present.
 * They require that Close works without Open and that a closed interface cannot be reopened.
 */
using System;
using System.ComponentModel;
using NUnit.Framework;

namespace WinPcap.Tests
{

	[TestFixture]
	public class NetworkInterfaceTestFixture
	{

		#region Local methods objects

		NetworkInterface m_NetworkInterface;
		NetworkInterface m_MatchingNetworkInterface;
		NetworkInterface m_NonMatchingNetworkInterface;

		#endregion

		#region Setup/Teardown methods

		/// <summary>
		/// Runs before each test, so a field changed by one mismatch test does not carry into the
		/// next.
		/// </summary>
		[SetUp]
		public void Init()
		{

			m_NetworkInterface = new NetworkInterface();
			m_NetworkInterface.Description = "Description";
			m_NetworkInterface.IsLoopback = true;
			m_NetworkInterface.Name = "Name";
			m_NetworkInterface.DataLinkLayerType = DataLinkLayerType.Ethernet10Mb;

			m_MatchingNetworkInterface = new NetworkInterface();
			m_MatchingNetworkInterface.Description = "Description";
			m_MatchingNetworkInterface.IsLoopback = true;
			m_MatchingNetworkInterface.Name = "Name";
			m_MatchingNetworkInterface.DataLinkLayerType = DataLinkLayerType.Ethernet10Mb;

			m_NonMatchingNetworkInterface = new NetworkInterface();
			m_NonMatchingNetworkInterface.Description = "Description";
			m_NonMatchingNetworkInterface.IsLoopback = true;
			m_NonMatchingNetworkInterface.Name = "Name";
			m_NonMatchingNetworkInterface.DataLinkLayerType = DataLinkLayerType.Ethernet10Mb;

		}

		#endregion

		#region Test methods

		[Test]
		public void Match()
		{
			// Assert.AreEqual goes through Equals, so two separately built interfaces with equal
			// fields must compare equal, not just share a reference.
			Assert.AreEqual( m_NetworkInterface, m_MatchingNetworkInterface, "Network interfaces do not match." );
		}

		[Test]
		public void DescriptionMismatchOnly()
		{
			m_NonMatchingNetworkInterface.Description = "Blah";
			Assert.IsFalse( m_NetworkInterface.Equals( m_NonMatchingNetworkInterface ), "Description is different so Equals should fail." );
		}

		[Test]
		public void NameMismatchOnly()
		{
			m_NonMatchingNetworkInterface.Name = "Blah";
			Assert.IsFalse( m_NetworkInterface.Equals( m_NonMatchingNetworkInterface ), "Name is different so Equals should fail." );
		}

		[Test]
		public void IsLoopbackMismatchOnly()
		{
			m_NonMatchingNetworkInterface.IsLoopback = !m_NetworkInterface.IsLoopback;
			Assert.IsFalse( m_NetworkInterface.Equals( m_NonMatchingNetworkInterface ), "Name is different so Equals should fail." );
		}

		[Test]
		public void DataLinkLayerTypeMismatchOnly()
		{
			m_NonMatchingNetworkInterface.DataLinkLayerType = DataLinkLayerType.ArcKnet;
			Assert.IsFalse( m_NetworkInterface.Equals( m_NonMatchingNetworkInterface ), "Data linke layer is different so Equals should fail." );
		}

		[Test]
		[ ExpectedException( typeof( WinPcapException ), ExpectedMessage="No network interface found with name INVALID_NETWORK_DEVICE_NAME." ) ]
		public void OpenUnknownNetworkInterface()
		{

			NetworkInterface networkInterface = new NetworkInterface();
			networkInterface.Open( "INVALID_NETWORK_DEVICE_NAME" );

		}

		[Test]
		public void OpenKnownNetworkInterface()
		{

			NetworkInterface networkInterface = new NetworkInterface();
			networkInterface.Open( Configuration.TestConfig.NetworkInterfaces[ 0 ].Name );
			networkInterface.Close();

		}

		[Test]
		public void OpenNetworkInterfaceWithNoNetmask()
		{

			NetworkInterface networkInterface = new NetworkInterface();
			networkInterface.Name = Configuration.TestConfig.NetworkInterfaces[ 0 ].Name;
			// Here the device name is set through Name before calling Open with no argument.
			networkInterface.Open();
			networkInterface.Close();
		
		}

		[Test]
		public void CloseNetworkInterfaceWithoutOpening()
		{

			NetworkInterface networkInterface = new NetworkInterface();
			networkInterface.Name = Configuration.TestConfig.NetworkInterfaces[ 0 ].Name;
			// Close on an interface that was never opened must not throw.
			networkInterface.Close();
		
		}

		[Test]
		[ ExpectedException( typeof( ObjectDisposedException ) ) ]
		public void CloseThenOpenKnownNetworkInterface()
		{

			NetworkInterface networkInterface = new NetworkInterface();
			networkInterface.Open( Configuration.TestConfig.NetworkInterfaces[ 0 ].Name );
			networkInterface.Close();

			// Opening again after Close must throw ObjectDisposedException, so a closed interface
			// cannot be used again.
			networkInterface.Open( Configuration.TestConfig.NetworkInterfaces[ 0 ].Name );

		}


		#endregion

	}

} // namespace
