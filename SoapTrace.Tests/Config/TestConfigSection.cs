namespace SoapTrace.Tests.Config
{
	/// <summary>
	/// Sample config section used for unit testing.
	/// </summary>
	public class TestConfigSection
	{
		/// <summary>
		/// Starts empty rather than null so unset elements read as empty strings.
		/// </summary>
		private string m_Foo = string.Empty;
		private string m_Bar = string.Empty;
		
		public TestConfigSection()
		{
		}
		
		public string Foo
		{
			get {
				return m_Foo;
			}
			
			set {
				m_Foo = value;
			}
		}
		
		public string Bar
		{
			get {
				return m_Bar;
			}			
			
			set {
				m_Bar = value;
			}
		}
	}
}
