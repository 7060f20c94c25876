/*
 * One shared collection: an auth key, an email, a collection name, and a server IP and port.
 */
using System;

namespace Assets.Scripts.Business.Results
{
	public class SharedCollectionResult
	{
		public Guid AuthKey { get; set; }
		public string Email { get; set; }
		public string Collection { get; set; }
        public string IP { get; set; }
        public int Port { get; set; }
	}
}
