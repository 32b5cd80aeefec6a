using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace CalleVo
{
    public partial class InputForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // However the dialog ended, the DirectInput device it opened is let go.
            if (disposing && directInputDevice != null)
            {
                directInputDevice.Release();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InputForm));
            this.labelWaiting = new System.Windows.Forms.Label();
            this.labelTime = new System.Windows.Forms.Label();
            this.waitTimer = new System.Windows.Forms.Timer(this.components);
            this.inputTimer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // labelWaiting
            // 
            this.labelWaiting.AutoSize = true;
            this.labelWaiting.Location = new System.Drawing.Point(12, 9);
            this.labelWaiting.Name = "labelWaiting";
            this.labelWaiting.Size = new System.Drawing.Size(116, 13);
            this.labelWaiting.TabIndex = 0;
            this.labelWaiting.Text = "Waiting for user input...";
            // 
            // labelTime
            // 
            this.labelTime.AutoSize = true;
            this.labelTime.Location = new System.Drawing.Point(52, 29);
            this.labelTime.Name = "labelTime";
            this.labelTime.Size = new System.Drawing.Size(33, 13);
            this.labelTime.TabIndex = 1;
            this.labelTime.Text = "10.0s";
            // 
            // waitTimer
            // 
            this.waitTimer.Tick += new System.EventHandler(this.waitTimer_Tick);
            // 
            // inputTimer
            // 
            this.inputTimer.Interval = 16;
            this.inputTimer.Tick += new System.EventHandler(this.inputTimer_Tick);
            // 
            // InputForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(140, 50);
            this.Controls.Add(this.labelTime);
            this.Controls.Add(this.labelWaiting);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InputForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Reading Input...";
            this.Shown += new System.EventHandler(this.InputForm_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Label labelWaiting;
        private float elapsedSeconds;
        private const float waitTime = 10.0f;
        private object inputSource;
        private Label labelTime;
        private Timer waitTimer;
        private Timer inputTimer;
        public InputFunctions.ButtonConfig xInputEntry = new InputFunctions.ButtonConfig(InputFunctions.ButtonType.None, null, null, null, null);
        public InputFunctions.DIButtonConfig directInputEntry = new InputFunctions.DIButtonConfig(InputFunctions.DIButtonType.None, 0, null, null, null);
        private SDXGamepad.GamepadDevice directInputDevice;
        public Keys keyboardEntry;

    }
}
