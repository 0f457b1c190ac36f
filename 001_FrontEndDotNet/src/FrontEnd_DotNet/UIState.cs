/*
 * The state of the client that its windows share: whether UPnP is to be used (a setting).
 */
using SafetyNet;

namespace FrontEnd_DotNet
{
	public class UIState
	{
		public UPnPContext upnpContext = new UPnPContext();

		public class UPnPContext
		{
			public bool getState()
			{
				return Settings.GetBool("upnp");
			}

			public void setState(bool state)
			{
				Settings.SetBool("upnp", state);
				Engine.Instance.Save();
			}
		}
	}
}
