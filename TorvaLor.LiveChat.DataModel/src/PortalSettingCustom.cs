/*
 * Entity class for one portal setting row. It collapses the base debugger view into the row's data
 * and supplies new PortalSetting instances when the framework asks for one.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using EntitySpaces.Core;

namespace TorvaLor.LiveChat.DataModel
{
    [Serializable]
    [DebuggerDisplay("Data = {Debug}")]
    [XmlType("PortalSetting")]
    [DataContract]
    [KnownType(typeof(PortalSetting))]
    public partial class PortalSetting : esPortalSetting
    {
        /// <summary>
        /// RootHidden shows the base debug entries directly instead of under a Debug node.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
        protected override esEntityDebuggerView[] Debug
        {
            get { return base.Debug; }
        }

        public override esEntity CreateInstance()
        {
            return new PortalSetting();
        }
    }
}
