namespace ArchitectureLayer.Informations
{
    /// <summary>
    /// Copy of an information's id and value, taken when notifications are blocked.
    /// </summary>
    class BackupInformation : Information
    {
        public BackupInformation(Information information)
            : base(information.Id, null, information.Visibility, information.Value)
        {
        }
    }
}
