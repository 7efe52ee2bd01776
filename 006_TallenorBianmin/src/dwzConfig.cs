/*
 * Shortens the address given after "DWZ" with Util.ToDWZ; any exception is swallowed and the base
 * result is returned instead.
 */
using System;

namespace Tallenor.Bianmin
{
    public class dwzConfig : BaseConfig
    {
        public dwzConfig()
        {
            Name = "DWZ";
            Command = @"^(DWZ)\s*(.+)$";
            Description = "DWZ 原始网址";
        }

        public override string Process(string Message)
        {
            try
            {
                var key = Framework.Utils.Util.ToDWZ(m.Groups[2].Value.Trim());
                return  key;
            }
            catch (Exception)
            {
            }
            return base.Process(Message);
        }
    }
}
