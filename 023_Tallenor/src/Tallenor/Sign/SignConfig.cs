/*
 * Plugin settings that extend PluginConfig with one flag, OnlyAdminEdit, set to false by the
 * constructor.
 */
using System.Security.Cryptography;
using Tallenor.Framework.SDK;

namespace Tallenor.Sign
{
    public class SignConfig : PluginConfig
    {
        public bool OnlyAdminEdit { get; set; }

        // Constructor
        public SignConfig()
            : base()
        {
            OnlyAdminEdit = false;
        }
    }
}
