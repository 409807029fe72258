/*
 * Starts the skinned WinForms main window only when no other process of the same name runs from
 * this executable's path; otherwise it posts a thread message to the running copy and exits
 * without a window. RunningInstance finds that copy, and HandleRunningInstance sends the message
 * to the first thread of the same-named process that is not the current one.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.UserSkins;

namespace Remote {
    static class Program {

        /// <summary>
        /// Win32 PostThreadMessage only queues the message on the target thread and returns at
        /// once.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "PostThreadMessage")]
        public static extern bool PostThreadMessage(int threadId, uint msg, IntPtr wParam, IntPtr lParam);


        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args){
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
             /* Must be placed after EnableVisualStyles and SetCompatibleTextRenderingDefault */
            BonusSkins.Register();
            SkinManager.EnableFormSkins();
            UserLookAndFeel.Default.SetSkinStyle("DevExpress Style");

            Process instance = RunningInstance();
            // A null result means no matching copy was found, so this process opens the main
            // window.
            if (instance == null){
                Application.Run(new Remote(args));
            } else {
                HandleRunningInstance(instance);
            }
        }

        private static Process RunningInstance() {
            Process current = Process.GetCurrentProcess();//当前进程
            Process[] processes = Process.GetProcessesByName(current.ProcessName);//获取进程名为ProcessName的进程（没有.exe后缀）

            //遍历 
            foreach (Process process in processes) {
                //根据进程ID排除当前进程
                if (process.Id != current.Id) {
                    //目标进程中获取新开的进程位置
                    if (Assembly.GetExecutingAssembly().Location.Replace("/", "\\") == process.MainModule.FileName) {
                        //返回另一个进程实例
                        return process;
                    }
                }
            }
            return null;
        }

        private static void HandleRunningInstance(Process instance) {
            Process[] Processes = Process.GetProcessesByName(instance.ProcessName);
            Process current = Process.GetCurrentProcess();

            int threadId;
            if (Processes.Length > 0) {
                if (Processes[0].Id == current.Id) {
                    // If the current process is listed first, index 1 is used, which relies on the
                    // list holding at least two processes.
                    threadId = Process.GetProcessById(Processes[1].Id).Threads[0].Id;
                } else {
                    threadId = Process.GetProcessById(Processes[0].Id).Threads[0].Id;
                }

                // The receiving instance must watch for this same message number; both parameters
                // are zero.
                PostThreadMessage(threadId, 45232, IntPtr.Zero, IntPtr.Zero);
            }
        }

    }

}
