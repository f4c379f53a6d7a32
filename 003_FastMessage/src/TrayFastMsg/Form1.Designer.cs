namespace TrayFastMsg
{
    partial class Form1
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
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.listado = new System.Windows.Forms.ListView();
            this.colFecha = new System.Windows.Forms.ColumnHeader();
            this.colOrigen = new System.Windows.Forms.ColumnHeader();
            this.colTexto = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // listado
            // 
            this.listado.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colFecha,
            this.colOrigen,
            this.colTexto});
            this.listado.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listado.Name = "listado";
            this.listado.View = System.Windows.Forms.View.Details;
            // 
            // colFecha
            // 
            this.colFecha.Text = "Fecha";
            this.colFecha.Width = 120;
            // 
            // colOrigen
            // 
            this.colOrigen.Text = "Origen";
            this.colOrigen.Width = 80;
            // 
            // colTexto
            // 
            this.colTexto.Text = "Mensaje";
            this.colTexto.Width = 200;
            // 
            // Form1
            // 
            this.ClientSize = new System.Drawing.Size(420, 240);
            this.Controls.Add(this.listado);
            this.Name = "Form1";
            this.Text = "FastMessage";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ListView listado;
        private System.Windows.Forms.ColumnHeader colFecha;
        private System.Windows.Forms.ColumnHeader colOrigen;
        private System.Windows.Forms.ColumnHeader colTexto;
    }
}
