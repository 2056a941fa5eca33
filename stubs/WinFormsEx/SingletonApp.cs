// Stands in for WinFormsEx.SingletonApp, the single-instance application runner that the job
// service manager window (006) calls from its Main; written from that caller.
using System.Threading;
using System.Windows.Forms;

namespace WinFormsEx
{
	/// <summary>
	/// Runs the main form unless another instance of the program already runs (a named mutex per
	/// program). Mono keeps named mutexes inside one process, so there every start gets a window.
	/// </summary>
	public static class SingletonApp
	{
		public static void Run(Form mainForm)
		{
			bool bCreated;
			using (Mutex mutex = new Mutex(true, "WinFormsEx.SingletonApp." + Application.ProductName, out bCreated))
			{
				if (!bCreated)
					return;
				Application.Run(mainForm);
			}
		}
	}
}
