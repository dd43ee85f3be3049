using System.Windows.Forms;

namespace Sydevia.Devices.Common
{
    partial class UC_CommandExecMonitoring
    {

        /// <summary> 
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Driver = null;
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором компонентов

        /// <summary> 
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.label5 = new System.Windows.Forms.Label();
            this.tbDuration = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.tbDriverExceptionMessage = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.tbDeviceErrorCodeDescription = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tbDeviceErrorCode = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.tbSentBytes = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.tbReceivedBytes = new System.Windows.Forms.TextBox();

            this.SuspendLayout();
            // 
            // label5
            // 
            this.label5.Anchor = ((AnchorStyles.Top|AnchorStyles.Right));
            this.label5.Location = new System.Drawing.Point(747, 9);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(21, 13);
            this.label5.Text = "мс";
            // 
            // tbDuration
            // 
            this.tbDuration.Anchor = ((AnchorStyles.Top | AnchorStyles.Right));
            this.tbDuration.Location = new System.Drawing.Point(655, 6);
            this.tbDuration.Name = "tbDuration";
            this.tbDuration.ReadOnly = true;
            this.tbDuration.Size = new System.Drawing.Size(86, 23);
            this.tbDuration.TabIndex = 17;
            // 
            // label4
            // 
            this.label4.Anchor = ((AnchorStyles.Top | AnchorStyles.Right));
            this.label4.Location = new System.Drawing.Point(546, 9);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(108, 13);
            this.label4.Text = "Время выполнения:";
            // 
            // tbDriverExceptionMessage
            // 
            this.tbDriverExceptionMessage.Anchor = ((AnchorStyles.Top | AnchorStyles.Left|AnchorStyles.Right));
            this.tbDriverExceptionMessage.Location = new System.Drawing.Point(173, 58);
            this.tbDriverExceptionMessage.Name = "tbDriverExceptionMessage";
            this.tbDriverExceptionMessage.ReadOnly = true;
            this.tbDriverExceptionMessage.Size = new System.Drawing.Size(595, 23);
            this.tbDriverExceptionMessage.TabIndex = 15;
            // 
            // label3
            // 
            this.label3.Anchor = ((AnchorStyles.Top | AnchorStyles.Left|AnchorStyles.Right));
            this.label3.Location = new System.Drawing.Point(6, 61);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(263, 13);
            this.label3.Text = "Описание ошибки драйвера:";
            // 
            // tbDeviceErrorCodeDescription
            // 
            this.tbDeviceErrorCodeDescription.Anchor = ((AnchorStyles.Top | AnchorStyles.Left|AnchorStyles.Right));
            this.tbDeviceErrorCodeDescription.Location = new System.Drawing.Point(173, 32);
            this.tbDeviceErrorCodeDescription.Name = "tbDeviceErrorCodeDescription";
            this.tbDeviceErrorCodeDescription.ReadOnly = true;
            this.tbDeviceErrorCodeDescription.Size = new System.Drawing.Size(595, 23);
            this.tbDeviceErrorCodeDescription.TabIndex = 13;
            // 
            // label2
            // 
            this.label2.Anchor = ((AnchorStyles.Top | AnchorStyles.Left|AnchorStyles.Right));
            this.label2.Location = new System.Drawing.Point(6, 35);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(272, 13);
            this.label2.Text = "Описание ошибки устройства:";
            // 
            // tbDeviceErrorCode
            // 
            this.tbDeviceErrorCode.Anchor = ((AnchorStyles.Top | AnchorStyles.Left|AnchorStyles.Right));
            this.tbDeviceErrorCode.Location = new System.Drawing.Point(173, 6);
            this.tbDeviceErrorCode.Name = "tbDeviceErrorCode";
            this.tbDeviceErrorCode.ReadOnly = true;
            this.tbDeviceErrorCode.Size = new System.Drawing.Size(367, 23);
            this.tbDeviceErrorCode.TabIndex = 11;
            // 
            // label1
            // 
            this.label1.Anchor = ((AnchorStyles.Top | AnchorStyles.Left|AnchorStyles.Right));
            this.label1.Location = new System.Drawing.Point(6, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(241, 13);
            this.label1.Text = "Код ошибки устройства:";
            // 
            // label6
            // 
            this.label6.Anchor = ((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
            this.label6.Location = new System.Drawing.Point(6, 87);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(230, 13);
            this.label6.Text = "Отправленные байты:";
            // 
            // tbSentBytes
            // 
            this.tbSentBytes.Anchor = ((AnchorStyles.Top | AnchorStyles.Left|AnchorStyles.Right));
            this.tbSentBytes.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular);
            this.tbSentBytes.Location = new System.Drawing.Point(173, 84);
            this.tbSentBytes.Name = "tbSentBytes";
            this.tbSentBytes.ReadOnly = true;
            this.tbSentBytes.Size = new System.Drawing.Size(595, 19);
            this.tbSentBytes.TabIndex = 20;
            // 
            // label7
            // 
            this.label7.Anchor = ((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
            this.label7.Location = new System.Drawing.Point(6, 113);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(206, 13);
            this.label7.Text = "Принятые байты:";
            // 
            // tbReceivedBytes
            // 
            this.tbReceivedBytes.Anchor = ((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
            this.tbReceivedBytes.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular);
            this.tbReceivedBytes.Location = new System.Drawing.Point(173, 110);
            this.tbReceivedBytes.Name = "tbReceivedBytes";
            this.tbReceivedBytes.ReadOnly = true;
            this.tbReceivedBytes.Size = new System.Drawing.Size(595, 19);
            this.tbReceivedBytes.TabIndex = 22;

            // 
            // UC_CommandExecMonitoring
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.tbReceivedBytes);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.tbSentBytes);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.tbDuration);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.tbDriverExceptionMessage);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.tbDeviceErrorCodeDescription);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.tbDeviceErrorCode);
            this.Controls.Add(this.label1);
            this.Name = "UC_CommandExecMonitoring";
            this.Size = new System.Drawing.Size(771, 137);
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox tbDuration;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox tbDriverExceptionMessage;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox tbDeviceErrorCodeDescription;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox tbDeviceErrorCode;
        private System.Windows.Forms.Label label1;
        private Label label6;
        private TextBox tbSentBytes;
        private Label label7;
        private TextBox tbReceivedBytes;
    }
}
