/*
 * Pairs a Folder with the Uri string of one file result.
 */
using Rvolution.Api.Common;

namespace Assets.Scripts.Business.Results
{
	public class FileResult
	{
		public Folder Folder { get; set; }
		public string Uri { get; set; }

	}
}
