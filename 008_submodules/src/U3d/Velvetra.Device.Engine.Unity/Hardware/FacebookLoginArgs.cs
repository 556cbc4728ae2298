namespace Velvetra.Device.Engine.Unity.Hardware
{
	public class FacebookLoginArgs
	{
		public bool LoginOK {
			get;
			set;
		}
		
		public string AccessToken {
			get;
			set;
		}
	}
}
