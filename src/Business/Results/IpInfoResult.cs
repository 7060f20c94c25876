/*
 * Describes a server by its IP, port, name, runtime type and version strings.
 */
using Assets.Scripts.Components;
using Rvolution.Api.Common;
using UdpMessage = Rvolution.Api.Common.UdpMessage;

namespace Assets.Scripts.Business.Results
{
	public class IpInfoResult
	{
		public int Port { get; set; }
		public string Ip { get; set; }
		public string Name { get; set; }

		public Compatibility IsJoinable
		{
			get
			{
				// If either version string is unset, the server counts as NotReachable and
				// NetworkAnalyse.IsCompatible is not called.
				if (ServerVersion == null || UnityVersionRequired == null) return Compatibility.NotReachable;
				return NetworkAnalyse.IsCompatible(ServerVersion, UnityVersionRequired);
			}
		}

	    public UdpMessage.ServerRuntimeType ServerRuntimeType { get; set; }
		
        public string ServerVersion { get; set; }
        public string UnityVersionRequired { get; set; }

        public override string ToString()
        {
            // Appends the translated not-reachable note in parentheses after the name.
            if(IsJoinable == Compatibility.NotReachable)
                return Name + " ( " + LocalizationComponent.TranslateText("IpInfoResult.NotReachable") + " )";
            return Name;
        }

        public string Url
        {
            get { return (Ip ?? "IpNotFound") + ":" + Port.ToString(); }
        }
    }
}
