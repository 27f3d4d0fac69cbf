using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// The tests share one display, one working directory and one registry key.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WindowsForms.Tests
{
    static class MessageBoxes
    {
        /// <summary>
        /// Runs the action while a timer closes every message box that opens, as a user would,
        /// and returns the captions of the boxes it closed.
        /// </summary>
        public static List<string> CloseWhile(Action action)
        {
            var captions = new List<string>();
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                    {
                        if (form.GetType().Name == "MessageBoxForm")
                        {
                            captions.Add(form.Text);
                            form.Close();
                        }
                    }
                };
                timer.Start();
                action();
            }
            return captions;
        }
    }
}
