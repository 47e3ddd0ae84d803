/*
 * Static helpers to read and upsert one setting by portal id and name through a query on both key
 * columns.
 */
using System.Linq;

namespace TorvaLor.LiveChat.DataModel
{
    public partial class PortalSetting
    {
        #region Static Methods

        /// <summary>
        /// Returns the value of the setting.
        /// </summary>
        public static string Get(int portalId, string settingName)
        {
            // Stays null when no row matches, so callers cannot tell a missing setting from a
            // stored null value.
            string settingValue = null;
            var query = new PortalSettingQuery();
            query.Where(query.PortalId == portalId && query.SettingName == settingName);
            var portalSetting = new PortalSetting();
            if (portalSetting.Load(query))
                settingValue = portalSetting.SettingValue;
            return settingValue;
        }

        /// <summary>
        /// Adds or updates a setting.
        /// </summary>
        public static void Set(int portalId, string settingName, string settingValue)
        {
            var query = new PortalSettingQuery();
            query.Where(query.PortalId == portalId && query.SettingName == settingName);
            var setting = new PortalSetting();
            // The result of Load is ignored. With no match the entity stays new and Save inserts
            // it; with a match the loaded row is updated.
            setting.Load(query);
            setting.PortalId = portalId;
            setting.SettingName = settingName;
            setting.SettingValue = settingValue;
            setting.Save();
        }
        #endregion
    }
}
