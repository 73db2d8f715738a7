// Stand-in of the licence server's COM wrapper (COMServerLib). There is no licence server here:
// it always refuses. AppInfo answers 0 (no licence), GetInfo throws, ShowDia says that no licence
// is available.
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace COMServerLib
{
    public interface ServerWrapper
    {
        void ShowDia(string product, string version);
        int AppInfo(string product, string version, int a, int b);
        long GetInfo(string key, ref string p1, ref string p2, ref string p3);
    }

    public class ServerWrapperClass : ServerWrapper
    {
        public void ShowDia(string product, string version)
        {
            MessageBox.Show("No licence is available for " + product + " " + version + ": the licence server is not present.", "Licence");
        }

        public int AppInfo(string product, string version, int a, int b) => 0;

        public long GetInfo(string key, ref string p1, ref string p2, ref string p3)
        {
            throw new COMException("The licence server is not present.");
        }
    }
}
