/*
 * Drives the real password dialog through its own message loop. Show opens it modally and runs
 * each test's actions once it is shown, and Press feeds keys through PreProcessMessage and WndProc
 * as the loop would. The tests check the DialogResult each input gives, the message box a wrong
 * password raises, and the page visibility left in the settings registry key.
 */
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace WindowsForms.Tests
{
    public class FormPasswordTests
    {
        private const string Password = "123456";
        /// <summary>
        /// These are the Win32 message ids for a key press and for the character it types.
        /// </summary>
        private const int WM_KEYDOWN = 0x100;
        private const int WM_CHAR = 0x102;

        /// <summary>
        /// Shows the real dialog and, once it is up, runs what the user does in it. A dialog that
        /// is still open afterwards is closed with Abort, which the dialog itself never gives.
        /// </summary>
        private static DialogResult Show(Action<FormPassword, TextBox> user)
        {
            using (var form = new FormPassword("密码", Password))
            {
                // The text box is looked up by control name among the form's direct child
                // controls.
                var box = (TextBox)form.Controls["tbPassWord"];
                Exception failure = null;
                // BeginInvoke posts the actions to the dialog's message loop, so they run after
                // Shown returns and while ShowDialog is still waiting.
                form.Shown += (sender, e) => form.BeginInvoke((MethodInvoker)(() =>
                {
                    try
                    {
                        user(form, box);
                    }
                    catch (Exception ex)
                    {
                        // The exception is kept rather than thrown so the dialog still closes
                        // below.
                        failure = ex;
                    }
                    if (form.DialogResult == DialogResult.None)
                    {
                        // Setting DialogResult on a modal form closes it, so no test is left
                        // hanging on an open dialog.
                        form.DialogResult = DialogResult.Abort;
                    }
                }));
                DialogResult result = form.ShowDialog();
                if (failure != null)
                {
                    // The exception is rethrown after ShowDialog returns, keeping the original
                    // stack trace.
                    ExceptionDispatchInfo.Capture(failure).Throw();
                }
                return result;
            }
        }

        /// <summary>
        /// A key as the message loop hands it on: PreProcessMessage first, then the control's
        /// WndProc, with the typed character after the key.
        /// </summary>
        private static void Press(Control control, Keys key, char typed = '\0')
        {
            Send(control, WM_KEYDOWN, (int)key);
            if (typed != '\0')
            {
                Send(control, WM_CHAR, typed);
            }
        }

        private static void Send(Control control, int msg, int wParam)
        {
            Message message = Message.Create(control.Handle, msg, (IntPtr)wParam, IntPtr.Zero);
            // A true return means the key was taken before the control, so WndProc must not see it
            // as well.
            if (!control.PreProcessMessage(ref message))
            {
                // WndProc is protected, so it is reached through reflection.
                typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(control, new object[] { message });
            }
        }

        private static Button Button(Form form, string name)
        {
            return (Button)form.Controls[name];
        }

        private static RegistryKey SettingsKey()
        {
            return Registry.CurrentUser.OpenSubKey(@"Software\WindowsForms");
        }

        [Fact]
        public void ConfiguredPasswordGivesNo()
        {
            Assert.Equal(DialogResult.No, Show((form, box) =>
            {
                // The password box has focus when the dialog opens.
                Assert.True(box.Focused);
                box.Text = "  " + Password + " ";
                // Typing a space must leave the text unchanged, and the padded text still counts
                // as the configured password.
                Press(box, Keys.Space, ' ');
                Assert.Equal("  " + Password + " ", box.Text);
                Button(form, "btnPassWordOK").PerformClick();
            }));
        }

        [Fact]
        public void MasterCodeGivesYes()
        {
            Assert.Equal(DialogResult.Yes, Show((form, box) =>
            {
                box.Text = "MASTER_PASSWORD_PLACEHOLDER";
                Button(form, "btnPassWordOK").PerformClick();
            }));
        }

        [Fact]
        public void HideCodeSavesHideAndGivesYes()
        {
            // Removing the key first means any value read afterward was written by this dialog.
            RegistryStorage.DeleteRegistry();
            Assert.Equal(DialogResult.Yes, Show((form, box) =>
            {
                box.Text = "HIDE_PASSWORD_PLACEHOLDER";
                Button(form, "btnPassWordOK").PerformClick();
            }));
            using (RegistryKey key = SettingsKey())
            {
                Assert.Equal("Hide", key.GetValue("PageVisibility"));
            }
        }

        [Fact]
        public void WrongPasswordKeepsTheSettingsAndAllowsAnotherTry()
        {
            RegistryStorage.SaveBeforeExit(PageVisibility.Hide);
            Assert.Equal(DialogResult.No, Show((form, box) =>
            {
                box.Text = "654321";
                for (int i = 0; i < 2; i++)
                {
                    // Each wrong try raises one box with the caption 提示 and leaves the stored
                    // value, the result and the open dialog as they were.
                    var captions = MessageBoxes.CloseWhile(() => Button(form, "btnPassWordOK").PerformClick());
                    Assert.Equal(new[] { "提示" }, captions);
                    using (RegistryKey key = SettingsKey())
                    {
                        Assert.Equal("Hide", key.GetValue("PageVisibility"));
                    }
                    Assert.Equal(DialogResult.None, form.DialogResult);
                    Assert.True(form.Visible);
                }
                box.Text = Password;
                // Enter in the box confirms the same way the OK button does.
                Press(box, Keys.Return);
            }));
        }

        [Fact]
        public void CancelEscapeAndEnter()
        {
            Assert.Equal(DialogResult.Cancel, Show((form, box) => Button(form, "btnPassWordCancel").PerformClick()));
            // Escape cancels the same way the Cancel button does.
            Assert.Equal(DialogResult.Cancel, Show((form, box) => Press(box, Keys.Escape)));
            Assert.Equal(DialogResult.No, Show((form, box) =>
            {
                box.Text = Password;
                Press(box, Keys.Return);
            }));
        }
    }
}
