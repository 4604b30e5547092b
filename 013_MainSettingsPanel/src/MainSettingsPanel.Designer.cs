namespace MainSettingsPanel
{
    partial class MainSettingsPanel
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.GroupBox gbPhases;
        private System.Windows.Forms.RadioButton rb3Phase;
        private System.Windows.Forms.RadioButton rb1Phase;
    }
}
