/*
 * Creates syntax-highlighting editor controls for logic text. The static constructor runs once,
 * creating the shared language list and copying every schema mnemonic, so every editor offers the
 * same auto-complete words. GetSyntaxEditor sets up a document's parser, loads the mnemonics into
 * the auto-complete list and hooks Ctrl+Space to open that list at the caret.
 */
using System.Windows.Forms;
using Puzzle.Windows.Forms ;
using System.Reflection ;
using System.IO ;
using System.Collections.Specialized ;

namespace TeSysTCustomLogic.LogicFunctions
{
    public class TextEditorFactory
    {
        static Puzzle.SourceCode.LanguageList Languages;
        /// <summary>
        /// Filled once at type initialisation, so mnemonics added to the schemas afterwards are not
        /// offered.
        /// </summary>
        static StringCollection mnemonics = new StringCollection();

        static TextEditorFactory()
        {
            Languages = new Puzzle.SourceCode.LanguageList();

            foreach (LogicPrimitiveSchema Schema in LogicHelper.LogicPrimitiveSchemas)
            {
                mnemonics.Add(Schema.Mnemonic);
            }
        }

        public static SyntaxBoxControl GetSyntaxEditor()
        {


            SyntaxBoxControl box = new SyntaxBoxControl();

            Puzzle.SourceCode.SyntaxDocument doc = new Puzzle.SourceCode.SyntaxDocument();

            Puzzle.SourceCode.Language language = null;

            //Load the first language to check if the language file is corrupted
            try
            {
                // Any failure to read the first language is swallowed, and language stays null so
                // the file path below is used.
                language = Languages.ListLanguages()[0];
            }
            catch
            {
            }
            
            //If the language file is corrupted reinstantiate the language list object
            // and load the language file
            try
            {
                // Falls back to IMPR.syn in the executing assembly's directory. If either init
                // throws, the list is recreated and its first language is used; a failure there is
                // not caught and leaves this method.
                if (language != null)
                    doc.Parser.Init(language);
                else
                    doc.Parser.Init(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + Path.DirectorySeparatorChar + "IMPR.syn");
            }
            catch
            {
                Languages = new Puzzle.SourceCode.LanguageList();
                language = Languages.ListLanguages()[0];
                doc.Parser.Init(language);
            }

            box.Document = doc;

            box.AutoListAutoSelect = true;

            box.ParseOnPaste = true;

            box.AutoListBeginLoad();

            box.AutoListClear();

            foreach (string mnemonic in mnemonics)
            {
                // Every entry uses icon index 0.
                box.AutoListAdd(mnemonic, 0);
            }

            box.AutoListEndLoad();

            ImageList imageList = box.AutoListIcons;

            box.KeyDown += new KeyEventHandler(ShowIntellisense);

            return box;
        }


        /// <summary>
        /// Ctrl+Space places the auto-complete list at the caret, shows it and marks the key as
        /// handled.
        /// </summary>
        public static void ShowIntellisense( object sender, System.Windows.Forms.KeyEventArgs e )
        {
            if (e.KeyCode==System.Windows.Forms.Keys.Space && e.Control)
            {
                SyntaxBoxControl box = (SyntaxBoxControl)sender;

                box.AutoListPosition = new Puzzle.SourceCode.TextPoint(box.Caret.Position.X, box.Caret.Position.Y);

                box.AutoListVisible= true;
                e.Handled = true;
            }
        }
    }
}
