/*
 * Compares the interfaces reported by NetworkInterface.GetAllNetworkInterfaces with those listed
 * in the test configuration section, pairing them by position. The counts, each interface's
 * fields, and each interface's address count and addresses must all match. The configuration must
 * therefore list interfaces and addresses in the order the machine reports them.
 */
using System;
using NUnit.Framework;

using WinPcap.Tests.Utils;

using WinPcap.Tests.Configuration;

namespace WinPcap.Tests
{
	[TestFixture]
	public class NetworkInterfaceListTestFixture
	{

		#region Setup/Teardown methods

		[SetUp]
		public void Init()
		{
			// Enumerates the machine's real interfaces before each test, so the results depend on
			// the host.
			m_NetworkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
		}

		#endregion

		#region Test methods

		[Test]
		public void NetworkInterfaceCount()
		{

			Assert.AreEqual( TestConfig.NetworkInterfaces.Count, m_NetworkInterfaces.Count, "Expected network interface count does not match actual." );

		}

		[Test]
		public void ExpectedNetworkInterfaces()
		{

			for ( int i = 0; i < TestConfig.NetworkInterfaces.Count; i++ )
			{

				TestUtility.CompareNetworkInterfaceInfo( TestConfig.NetworkInterfaces[ i ], m_NetworkInterfaces[ i ] );

			}

		}

		[Test]
		public void ExpectedNetworkInterfaceAddressCount()
		{

			Utils.NetworkInterfaceInfo info = TestConfig.NetworkInterfaces[ 0 ];

			for ( int i = 0; i < m_NetworkInterfaces.Count; i++ )
			{

				NetworkInterfaceAddressCollection addresses = m_NetworkInterfaces[i].Addresses;
				NetworkInterfaceAddressInfoCollection addressInfo = TestConfig.NetworkInterfaces[ i ].NetworkInterfaceAddresses;
				// Config entries are indexed by the position of the real interface, so more real
				// interfaces than configured ones throws ArgumentOutOfRangeException before the
				// assertion runs.
				Assert.AreEqual( addressInfo.Count, addresses.Count, "Expected network interface address " + i.ToString() + " is incorrect." );

			}

		}

		[Test]
		public void ExpectedNetworkInterfaceAddresses()
		{

			for ( int i = 0; i < m_NetworkInterfaces.Count; i++ )
			{

				NetworkInterfaceInfo info = TestConfig.NetworkInterfaces[ i ];
				NetworkInterface networkInterface = m_NetworkInterfaces[ i ];

				for ( int j = 0; j < networkInterface.Addresses.Count; j++ )
				{

					TestUtility.CompareNetworkInterfaceAddressInfo( info.NetworkInterfaceAddresses[j], networkInterface.Addresses[j] );

				}

			}

		}

		#endregion

		#region local methods objects

		NetworkInterfaceCollection m_NetworkInterfaces;

		#endregion

	}

} // namespace
