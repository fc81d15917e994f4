/*
 * Checks NetworkInterfaceCollection starting from empty: a new collection has no items, and one
 * added interface can be read back at index 0.
 */
using System;
using NUnit.Framework;

namespace WinPcap.Tests
{
	[TestFixture]
	public class EmptyNetworkInterfaceCollectionTestFixture
	{

		#region Setup/Teardown methods

		/// <summary>
		/// Runs before each test, so every test starts from a fresh empty collection.
		/// </summary>
		[SetUp]
		public void Init()
		{

			m_EmptyCollection = new NetworkInterfaceCollection();
		
		}

		#endregion

		#region Test methods

		[Test]
		public void EmptyAtStart()
		{

			Assert.AreEqual( 0, m_EmptyCollection.Count, "Collection should be empty when first created." );

		}

		[Test]
		public void AddOneItem()
		{

			NetworkInterface networkInterface = new NetworkInterface();
			networkInterface.Name = "DeviceName";

			m_EmptyCollection.Add( networkInterface );

			Assert.AreEqual( 1, m_EmptyCollection.Count );
			Utils.TestUtility.CompareNetworkInterfaces( networkInterface, m_EmptyCollection[ 0 ] );
			// A newly built interface must have an address list that is not null and has no
			// entries.
			Assert.AreEqual( 0, networkInterface.Addresses.Count, "Should not be any interface addresses" );

		}

		#endregion

		#region local methods objects

		NetworkInterfaceCollection m_EmptyCollection;

		#endregion

	}

} // namespace
