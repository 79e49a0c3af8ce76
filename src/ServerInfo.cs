/*
 * Describes one game server as read from JSON, with each property mapped to a numeric key from "1"
 * to "20". The JsonProperty attribute is what lets Newtonsoft.Json populate these internal
 * properties. The class groups the server name and homepage, two RemoteFile downloads, a list of
 * addresses, an optional Appcenter address, music and notice settings, Compulsions entries and a
 * set of integers. IsValid checks the required parts in a fixed order and takes every outcome from
 * IntConstants table entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Launcher
{
    internal sealed class ServerInfo
    {
        public ServerInfo()
        {

        }

        string serverName;

        string homepage;

        RemoteFile linbin;

        RemoteFile patch;

        /// <summary>
        /// The list must hold more entries than table entry 120 for IsValid to reach its final
        /// return.
        /// </summary>
        List<ServerAddress> addresses;

        /// <summary>
        /// When true, Appcenter must be non-null. When false, Appcenter is not checked at all.
        /// </summary>
        bool useAppcenter;

        ServerAddress appcenter;

        bool isSecondPassword;

        MusicInfo music;

        TextStyleInfo noticeTitle;

        TextStyleInfo noticeContent;

        /// <summary>
        /// Each CompulsionInfo has its own IsValid, which this class does not call.
        /// </summary>
        List<CompulsionInfo> compulsions;

        /// <summary>
        /// The integers from here to cExtendedProtoBuf are stored as given under keys "13" to "20".
        /// Nothing in this class reads or checks them.
        /// </summary>
        int cLogout;

        int cLogin;

        int cChannel;

        int sCustomMessageBox;

        int clientSideKey;

        int sKey;

        int sExtendedProtoBuf;

        int cExtendedProtoBuf;

        [JsonProperty(PropertyName = "1")]
        internal string ServerName
        {
            get { return serverName; }
            set { serverName = value; }
        }
        [JsonProperty(PropertyName = "2")]
        internal string Homepage
        {
            get { return homepage; }
            set { homepage = value; }
        }
        [JsonProperty(PropertyName = "3")]
        internal RemoteFile Linbin
        {
            get { return linbin; }
            set { linbin = value; }
        }
        [JsonProperty(PropertyName = "4")]
        internal RemoteFile Patch
        {
            get { return patch; }
            set { patch = value; }
        }
        [JsonProperty(PropertyName = "5")]
        internal List<ServerAddress> Addresses
        {
            get { return addresses; }
            set { addresses = value; }
        }
        [JsonProperty(PropertyName = "6")]
        internal bool UseAppcenter
        {
            get { return useAppcenter; }
            set { useAppcenter = value; }
        }
        [JsonProperty(PropertyName = "7")]
        internal ServerAddress Appcenter
        {
            get { return appcenter; }
            set { appcenter = value; }
        }
        [JsonProperty(PropertyName = "8")]
        internal bool IsSecondPassword
        {
            get { return isSecondPassword; }
            set { isSecondPassword = value; }
        }
        [JsonProperty(PropertyName = "9")]
        internal MusicInfo Music
        {
            get { return music; }
            set { music = value; }
        }

        [JsonProperty(PropertyName = "10")]
        internal TextStyleInfo NoticeTitle
        {
            get { return noticeTitle; }
            set { noticeTitle = value; }
        }
        [JsonProperty(PropertyName = "11")]
        internal TextStyleInfo NoticeContent
        {
            get { return noticeContent; }
            set { noticeContent = value; }
        }

        [JsonProperty(PropertyName = "12")]
        internal List<CompulsionInfo> Compulsions
        {
            get { return compulsions; }
            set { compulsions = value; }
        }
        [JsonProperty(PropertyName = "13")]
        internal int C_LOGOUT
        {
            get { return cLogout; }
            set { cLogout = value; }
        }
        [JsonProperty(PropertyName = "14")]
        internal int C_LOGIN
        {
            get { return cLogin; }
            set { cLogin = value; }
        }

        [JsonProperty(PropertyName = "15")]
        internal int C_CHANNEL
        {
            get { return cChannel; }
            set { cChannel = value; }
        }

        [JsonProperty(PropertyName = "16")]
        internal int S_CUSTOM_MESSAGE_BOX
        {
            get { return sCustomMessageBox; }
            set { sCustomMessageBox = value; }
        }
        [JsonProperty(PropertyName = "17")]
        internal int ClientSideKey
        {
            get { return clientSideKey; }
            set { clientSideKey = value; }
        }
        [JsonProperty(PropertyName = "18")]
        internal int S_KEY
        {
            get { return sKey; }
            set { sKey = value; }
        }
        [JsonProperty(PropertyName = "19")]
        internal int S_EXTENDED_PROTO_BUF
        {
            get { return sExtendedProtoBuf; }
            set { sExtendedProtoBuf = value; }
        }
        [JsonProperty(PropertyName = "20")]
        internal int C_EXTENDED_PROTO_BUF
        {
            get { return cExtendedProtoBuf; }
            set { cExtendedProtoBuf = value; }
        }

        /// <summary>
        /// The checks run in order and the first failing one decides the result: empty name, then
        /// Linbin, then Patch, then the address count, then Appcenter when UseAppcenter is set.
        /// Each early return and the final return compare a different table entry with zero instead
        /// of returning a literal bool.
        /// </summary>
        internal bool IsValid()
        {
            if (string.IsNullOrEmpty(ServerName))
                return IntConstants.Constant(108) != 0;

            // Linbin and Patch must each be non-null and pass RemoteFile.IsValid before the later
            // checks run.
            if (Linbin == null || !Linbin.IsValid())
                return IntConstants.Constant(112) != 0;

            if (Patch == null || !Patch.IsValid())
                return IntConstants.Constant(116) != 0;

            // With a null list the count is never read, because || stops after the null test.
            if (Addresses == null || Addresses.Count <= IntConstants.Constant(120))
                return IntConstants.Constant(124) != 0;

            if (UseAppcenter)
            {
                if (Appcenter == null)
                    return IntConstants.Constant(128) != 0;
            }

            return IntConstants.Constant(132) != 0;
        }
    }
}
