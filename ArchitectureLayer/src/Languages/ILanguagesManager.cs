using System.Collections.Generic;

using ArchitectureLayer.Architecture.ElementsProvider;

namespace ArchitectureLayer.Languages
{
    /// <summary>
    /// IAccessible, so it can be found through ElementsProvider by type.
    /// </summary>
    public interface ILanguagesManager : IAccessible
    {
        /// <summary>
        /// Methode call to get all supported languages.
        /// </summary>
        /// <returns>Supported languages.</returns>
        IEnumerable<int> GetSupportedLanguages();

        /// <summary>
        /// Set the current language.
        /// </summary>
        /// <param name="languageId">Language id to use.</param>
        void SetCurrentLanguage(int languageId);

        /// <summary>
        /// Add translations for an owner from files.
        /// </summary>
        /// <param name="ownerId">Owner Id.</param>
        /// <param name="rulesPath">Path to all the rules files.</param>
        void AddTranslationsFromFiles(string ownerId, string[] rulesPath);

        /// <summary>
        /// Add translations for an owner from a buffer.
        /// </summary>
        /// <param name="languageId">Language of the rules.</param>
        /// <param name="rulesBuffer">Rules in a string.</param>
        /// <param name="ownerId">Owner Id.</param>
        void AddTranslationsFromBuffer(int languageId, string rulesBuffer, string ownerId);

        /// <summary>
        /// Remove translations for an owner.
        /// </summary>
        /// <param name="ownerId">Owner Id.</param>
        void RemoveTranslation(string ownerId);

        /// <summary>
        /// Get the current language Id.
        /// </summary>
        /// <returns>Current language Id.</returns>
        string GetCurrentLanguageId();

        /// <summary>
        /// Method call to activate the languages manager.
        /// </summary>
        void Activate();
    }
}
