/*
 * Builds a File from a file descriptor: its name and version, content elements created against the
 * context's model, and the encoder registered for that name and version.
 */
using ParametersManager.Descriptors.File;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.Loaders.File;
using System.Diagnostics;
using ParametersManager.Valorizations.Files;

namespace ParametersManager.Valorizators
{

    internal sealed class FileValorizator : AttributeSetValorizator
    {
        public FileValorizator(IValorizationContext myValorizationContext, Valorizator rootValorizator)
            : base(myValorizationContext, rootValorizator)
        {
        }

        /// <summary>
        /// Creates a new File on every call, unlike the other valorizators, which reuse existing
        /// objects; the caller decides whether to keep it.
        /// </summary>
        public File Valorize(IFileDescriptor fileDescriptor)
        {
            string fileName = fileDescriptor.GetName();
            string fileVersion = fileDescriptor.GetVersion();
            File retVal = new File(fileName, fileVersion);

            var contentDescriptors = fileDescriptor.GetContent();
            foreach (var cd in contentDescriptors)
            {
                // Each content descriptor may yield several elements, and all of them are appended
                // in descriptor order.
                var contentElements = cd.CreateNew(Context.Model);
                retVal.AddContentElements(contentElements);
            }
            FileEncoder encoder = Context.FileConverterManager.GetEncoder(fileName, fileVersion);
            // The encoder must exist unless the context asks to work without one, in which case a
            // null encoder is set as it is; Debug.Assert only acts in debug builds.
            if ( !Context.WithoutEncoder ) Debug.Assert(encoder != null);
            retVal.SetFileEncoder(encoder);

            return retVal;
        }
    }
}
