namespace MainSettingsPanel
{
    partial class MainSettingsPanel
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox gbPhases;
        private System.Windows.Forms.RadioButton rb1Phase;
        private System.Windows.Forms.RadioButton rb3Phase;
    }
}
