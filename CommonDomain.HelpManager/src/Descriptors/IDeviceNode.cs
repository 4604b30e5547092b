/*
 * The contract for one help menu node: its id, its sub devices by id, and its localized entries by
 * language.
 */
using System;
using System.Collections.Generic;

namespace CommonDomain.HelpManager.Descriptors
{
    public interface IDeviceNode
    {
        String ID { get; set; }
        Dictionary<string, IDeviceNode> SubDeviceNodeList { get; set; }
        Dictionary<string, ILocalizedInfo> LanguageCollection { get; set; }
 
    }
}
