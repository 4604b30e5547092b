/*
 * Only four distinct levels exist, None to FatalError; every other name is an alias of one of
 * them.
 */
namespace ArchitectureLayer.Services
{
    public enum ErrorLevel
    {
        None,
        Warning,
        SaveAndUnload,
        FatalError,
        // Spellings of these levels used by callers.
        Info = None,
        /// <summary>
        /// Aliases share the number of their target, so ToString on such a value may return any of
        /// the names given to it.
        /// </summary>
        info = None,
        logged = None,
        DEVELOPER = None,
        WARNING = Warning,
        Error = Warning,
        error = Warning,
        CONNECTION = Warning,
        MAJOR = SaveAndUnload,
        CRITICAL = FatalError,
        Critical = FatalError,
        Fatal = FatalError,
        fatalerror = FatalError
    }
}
