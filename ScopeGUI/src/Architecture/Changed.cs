namespace ScopeGUI.Architecture
{
    /// <summary>
    /// Délégué de notification d'un changement
    /// </summary>
    /// <param name="sender">L'objet à l'origine du changement</param>
    public delegate void Changed(object sender);
}
