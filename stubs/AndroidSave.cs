// Stand-in for the Android cloud-save library: there is no cloud save here, so the load-complete
// event is never raised.
using System;

namespace AndroidStaff
{
	public class AndroidSave
	{
		public static event Action LoadCompleteHandler;
	}
}
