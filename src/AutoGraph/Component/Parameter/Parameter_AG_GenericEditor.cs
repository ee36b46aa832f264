using System;
using System.Windows.Forms;

namespace AutoGraph.Component.Parameter
{
    /// <summary>
    /// A small window to edit a description's nickname; the update button hands the text back.
    /// </summary>
    public class Parameter_AG_GenericEditor : Form
    {
        private readonly TextBox textBox = new TextBox { Dock = DockStyle.Fill };

        public event EventHandler OnUpdateClicked;

        public Parameter_AG_GenericEditor(Parameter_AG_Generic param)
        {
            base.Text = param.Name;
            ClientSize = new System.Drawing.Size(260, 24);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            textBox.Text = param.NickName;
            textBox.TextChanged += (s, e) => Changed = true;
            var update = new Button { Text = "Update", Dock = DockStyle.Right };
            update.Click += (s, e) => OnUpdateClicked?.Invoke(this, EventArgs.Empty);
            Controls.Add(textBox);
            Controls.Add(update);
            AcceptButton = update;
        }

        /// <summary>The edited nickname.</summary>
        public new string Text
        {
            get => textBox.Text;
            set => textBox.Text = value;
        }

        /// <summary>True once the text has been edited.</summary>
        public bool Changed { get; set; }
    }
}
