/*
 * Prompts for a password and reports the outcome through DialogResult: the trimmed entry is
 * compared in turn with two fixed strings and the configured password. Enter and Escape in the
 * text box trigger the OK and Cancel buttons, and typed spaces are blocked.
 */
using System;
using System.Windows.Forms;

namespace WindowsForms
{
    public partial class FormPassword : Form
    {
        /// <summary>
        /// Used whenever the constructor is not given a password.
        /// </summary>
        private string password = "111111";

        public FormPassword()
        {
            InitializeComponent();
        }

        public FormPassword(string caption)
        {
            InitializeComponent();
            this.Text = caption;
        }

        public FormPassword(string caption, string password)
        {
            InitializeComponent();
            this.Text = caption;
            this.password = password;
        }

        public FormPassword(string caption, string text, string password)
        {
            InitializeComponent();
            this.Text = caption;
            this.password = password;
            // Set only after InitializeComponent, which creates label1 and applies its resource
            // text.
            this.label1.Text = text;
        }

        private void btnPassWordOK_Click(object sender, EventArgs e)
        {
            // Checks run in order and the first match wins; Trim makes " abc " equal "abc".
            if (tbPassWord.Text.Trim() == "MASTER_PASSWORD_PLACEHOLDER")
            {
                DialogResult = DialogResult.Yes;
            }
            else if (tbPassWord.Text.Trim() == password)
            {
                // No, unlike Yes, lets the caller tell a configured-password match apart.
                DialogResult = DialogResult.No;
            }
            else if (tbPassWord.Text.Trim() == "HIDE_PASSWORD_PLACEHOLDER")
            {
                // Stores the hidden visibility state before the dialog closes.
                RegistryStorage.SaveBeforeExit(PageVisibility.Hide);
                DialogResult = DialogResult.Yes;
            }
            else
            {
                // A wrong entry sets no DialogResult, so the form stays open for another try and the
                // stored settings are kept.
                MessageBox.Show("密码错误", "提示");
            }
        }

        private void btnPassWordCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void tbPassWord_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // PerformClick routes keys through the same handlers as the buttons.
                btnPassWordOK.PerformClick();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                btnPassWordCancel.PerformClick();
            }
        }

        private void tbPassWord_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == ' ')
            {
                e.Handled = true;
            }
        }
    }
}
