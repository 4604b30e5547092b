// Stand-in for the NDde library's DdeClient (no package serves NDde). There is no DDE server to talk to, so the
// conversation is kept here: Connect opens it, and Execute carries out the document commands that the help
// manager sends, opening the document with the system's viewer.
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;

namespace NDde.Client
{
    public class DdeClient
    {
        // A command is "[Name(\"arg\",\"arg\")]"; backslashes inside the quoted arguments come doubled.
        private static readonly Regex CommandPattern = new Regex("^\\[(\\w+)\\((.*)\\)\\]$");
        private static readonly Regex ArgumentPattern = new Regex("\"((?:[^\"\\\\]|\\\\.)*)\"");

        private readonly string service;
        private readonly string topic;

        public DdeClient(string service, string topic)
        {
            this.service = service;
            this.topic = topic;
        }

        public bool IsConnected { get; private set; }

        public void Connect()
        {
            IsConnected = true;
        }

        /// <summary>
        /// DocOpen opens the document in the system's viewer; the go-to commands address a document that DocOpen
        /// has opened, and the viewer shows it from its start. Anything else is refused as the server would.
        /// </summary>
        public void Execute(string command, int timeout)
        {
            if (!IsConnected)
            {
                throw new DdeException("The client is not connected to " + service + "|" + topic + ".", null);
            }
            Match match = CommandPattern.Match(command.Trim());
            if (!match.Success)
            {
                throw new DdeException("The command " + command + " is not understood.", null);
            }
            MatchCollection arguments = ArgumentPattern.Matches(match.Groups[2].Value);
            string fileName = arguments.Count > 0 ? arguments[0].Groups[1].Value.Replace("\\\\", "\\") : string.Empty;
            switch (match.Groups[1].Value)
            {
                case "DocOpen":
                    if (!File.Exists(fileName))
                    {
                        throw new DdeException("The document " + fileName + " does not exist.", null);
                    }
                    try
                    {
                        Process.Start(new ProcessStartInfo(fileName) { UseShellExecute = true });
                    }
                    catch (Exception ex)
                    {
                        throw new DdeException("No viewer opened " + fileName + ".", ex);
                    }
                    break;
                case "DocGoTo":
                case "DocGoToNameDest":
                    if (arguments.Count != 2)
                    {
                        throw new DdeException("The command " + command + " needs a document and a destination.", null);
                    }
                    break;
                default:
                    throw new DdeException("The command " + match.Groups[1].Value + " is not supported.", null);
            }
        }
    }
}
