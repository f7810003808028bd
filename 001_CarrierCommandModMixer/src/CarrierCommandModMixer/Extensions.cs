/*
 * Runs an action on a WinForms control through the control's own UI thread, blocking the caller
 * until the action finishes.
 */
using System;
using System.Windows.Forms;

namespace CarrierCommandModMixer
{
    public static class Extensions
    {
        public static void DoSafe<T>(this T control, Action<T> action)
            where T : Control
        {
            control.Invoke((MethodInvoker)delegate
            {
                action(control);
            });
        }
    }
}
