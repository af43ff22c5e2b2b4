/*
 * Hosts the WCF class-board service, with endpoints from the application configuration, for as
 * long as the main form runs; leaving the using block disposes the host when the form closes.
 */
using System;
using System.ServiceModel;
using System.Windows.Forms;

namespace SDK
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点：班牌服务随程序启动和退出
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            using (ServiceHost host = new ServiceHost(typeof(WCFService1)))
            {
                host.Open();
                Application.Run(new SDKForm());
            }
        }
    }
}
