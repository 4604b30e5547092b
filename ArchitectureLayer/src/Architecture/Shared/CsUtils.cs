using System;
using System.Reflection;
using System.IO;

namespace ArchitectureLayer.Architecture.Shared
{
    /// <summary>
    /// Classe aidant sur des elements de code C#, faisant appel a la reflexion la plupart du temps.
    /// </summary>
    public class CsUtils
    {
        private const string _EXCEPTION_ASSEMBLYDOESNOTEXIST = "ModulesManager : assemblyPath (%1) does not refer to an existing file.";
        private const string _EXCEPTION_ASSEMBLYGETTYPES = "Exception while trying to get types from assembly '%1' from file '%2' (%3)";

        /// <summary>
        /// Creates an instance of the first concrete type of the assembly that derives from
        /// abstractType; null when none does.
        /// </summary>
        public static object InstanciateByReflectionFromAbstract(string assemblyPath, Type abstractType) {
            foreach (Type t in Assembly.LoadFrom(assemblyPath).GetTypes()) {
                if (t.IsSubclassOf(abstractType) && !t.IsAbstract) {
                    return Activator.CreateInstance(t);
                }
            }
            return null;
        }

        /// <summary>
        /// crée une instance en reflexion a partir de son type.
        /// <remarks>ce type reflexif ne doit pas deja exister dans l'espace d'adressage du point d'appel. </remarks>
        /// </summary>
        public static object InstanciateByReflection(string assemblyPath, string fullNameTypeToLoad) {
            string assemblyLocation = string.Empty;
            // Throws FileNotFoundException with the path when the file does not exist.
            if (!File.Exists(assemblyPath)) {
                throw new FileNotFoundException(_EXCEPTION_ASSEMBLYDOESNOTEXIST.Replace("%1", assemblyPath));
            }

            Assembly assemblyWithTypeToCreate = null;
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly asm in assemblies) {
                try {
                    assemblyLocation = asm.Location;
                } catch (Exception) {
                    assemblyLocation = string.Empty;
                }
                // Exact string match; a path differing only in case or form loads the assembly
                // again via LoadFrom.
                if (assemblyLocation == assemblyPath) {
                    assemblyWithTypeToCreate = asm;
                    break;
                }
            }
            if (assemblyWithTypeToCreate == null) {
                assemblyWithTypeToCreate = Assembly.LoadFrom(assemblyPath);
            }

            Type[] types;
            try {
                types = assemblyWithTypeToCreate.GetTypes();
            } catch (Exception ex) {
                // Wraps any load failure, for example a ReflectionTypeLoadException, keeping only
                // its message.
                throw new Exception(_EXCEPTION_ASSEMBLYGETTYPES.Replace("%1", assemblyWithTypeToCreate.ToString()).Replace("%2", assemblyPath).Replace("%3", ex.Message));
            }

            object dynMod = null;
            foreach (Type t in types) {
                // Returns null when no concrete type has that exact full name; CreateInstance
                // needs a public parameterless constructor.
                if (t.FullName.Equals(fullNameTypeToLoad) && !t.IsAbstract) {
                    dynMod = assemblyWithTypeToCreate.CreateInstance(t.FullName);
                    break;
                }
            }
            return dynMod;
        }
    }
}
