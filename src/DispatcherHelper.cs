/*
 * Runs pending dispatcher work on the current thread: DoEvents pushes a nested frame that ends
 * when a Background-priority callback clears its Continue flag.
 */
using System;
using System.Security.Permissions;
using System.Windows.Threading;

namespace WELMETIA
{
    class DispatcherHelper
    {
        [SecurityPermissionAttribute(SecurityAction.Demand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        public static void DoEvents()
        {
            DispatcherFrame frame = new DispatcherFrame();


            // Background priority is below input and rendering, so those pending items run before
            // ExitFrames ends the frame.
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(ExitFrames), frame);
            try { Dispatcher.PushFrame(frame); }
            catch (InvalidOperationException) { }
        }


        private static object ExitFrames(object frame)
        {
            ((DispatcherFrame)frame).Continue = false;

            return null;
        }
    }
}
