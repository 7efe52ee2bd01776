/*
 * Holds one cluster's settings as a plain mutable pair: an unsigned external id and a list of
 * function strings, with no checks.
 */
using System;
using System.Collections.Generic;

namespace Tallenor.Yule
{
    public class ClusterConfig
    {
        private uint _externalId;
        private List<String> _functions;
        /// <summary>
        /// 集群对应群库中的externalid
        /// </summary>
        public uint ExternalId
        {
            get { return _externalId; }
            set { _externalId = value; }
        }
        /// <summary>
        /// Functions stays null until a list is assigned, because _functions has no initializer.
        /// </summary>
        public List<String> Functions
        {
            get { return _functions; }
            set { _functions = value; }
        }
    }
}
