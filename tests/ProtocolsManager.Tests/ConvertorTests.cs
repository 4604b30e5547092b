/*
 * Calls internal conversion classes of the techno layer through reflection, and checks the FDT
 * data they produce. Create looks up a type by name in the assembly that holds IProtocolConvertor
 * and builds it, and it allows constructors that are not public. Call then invokes a method by its
 * name. One test parses an EDS file into process channels and checks their PDO bit offsets. The
 * other checks that the connection info of the Modbus serial protocol is still written when it
 * comes after a protocol that has none.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using CommonTools.IO;
using TechnologicalKernel.Communication.Protocols;
using Xunit;

namespace ProtocolsManager.Tests
{
    /// <summary>
    /// The techno layer's conversions of the DTM's own data into FDT documents, called as its
    /// CANopen convertor and its communication manager call them.
    /// </summary>
    public class ConvertorTests
    {
        private readonly FilesManager filesManager = new FilesManager("ProtocolsManager.Tests");

        private static object Create(string typeName, params object[] arguments)
        {
            Type type = typeof(IProtocolConvertor).Assembly.GetType(typeName);
            // Non-public constructors are allowed; the argument array has to match a constructor's
            // parameters, or the call throws.
            return Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, arguments, null);
        }

        private static object Call(object target, string methodName, params object[] arguments)
        {
            // GetMethod looks the method up by name alone, so it finds only public methods and
            // throws when the name is overloaded.
            return target.GetType().GetMethod(methodName).Invoke(target, arguments);
        }

        [Fact]
        public void ProcessChannelsOfAPdoStartWhereTheObjectsMappedBeforeThemEnd()
        {
            object parser = Create("EDSParser.EDSParser");
            object eds = Call(parser, "Parse", Path.Combine(filesManager.BinFolderAbsolutePath, "data\\Eds\\TwoInputs.eds"), filesManager);
            Dictionary<string, string> channels = new Dictionary<string, string>();

            // The last argument, 4, is passed as a uint because reflection does not convert an int
            // to match the parameter.
            Call(parser, "GenerateProcessChannels", eds, channels, (uint)4);

            XmlDocument first = new XmlDocument();
            first.LoadXml(channels["Input 1_ID_1"]);
            XmlDocument second = new XmlDocument();
            second.LoadXml(channels["Input 2_ID_1"]);
            Assert.Equal("0", ((XmlElement)first.GetElementsByTagName("PDOAddress")[0]).GetAttribute("bitOffset"));
            // The first input starts at bit 0, so the object mapped before the second input spans
            // 8 bits and the second input starts at bit 8.
            Assert.Equal("8", ((XmlElement)second.GetElementsByTagName("PDOAddress")[0]).GetAttribute("bitOffset"));
        }

        [Fact]
        public void ConnectionInfoOfAProtocolThatFollowsOneWithoutInfoIsKept()
        {
            object convertor = Create("TechnologicalKernel.Communication.CommunicationDataConvertor", filesManager, "Tag");
            Call(convertor, "AddProtocolConvertor", Create("TechnologicalKernel.Communication.Protocols.ModbusSerialConvertor", null, filesManager, "Tag"));
            System.Text.StringBuilder output = new System.Text.StringBuilder();
            // Fragment conformance lets the writer emit elements with no single root, which is how
            // the convertor appends connection info.
            XmlWriter writer = XmlWriter.Create(output, new XmlWriterSettings { ConformanceLevel = ConformanceLevel.Fragment });

            // The protocol "other" comes first and has no connection info; its entry must not stop
            // the Modbus serial entry after it from being converted.
            Call(convertor, "AppendNeededConnectionInfo", writer, "Dtm", "<UserConnectionInfo><Protocol id=\"other\" /><Protocol id=\"" + ArchitectureTest.MODBUS_SL + "\"><MBAddress address=\"5\" /></Protocol></UserConnectionInfo>");
            // The writer buffers its output, so it is flushed before the StringBuilder is read.
            writer.Flush();

            // The MBAddress address 5 has to come out as slaveAddress 5.
            Assert.Contains("<SlaveAddress slaveAddress=\"5\" />", output.ToString());
        }
    }
}
