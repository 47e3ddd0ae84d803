/*
 * Deletes one setting by its key without reading it first. Key fields are set on a fresh entity,
 * which is accepted as an existing row, marked deleted, and saved.
 */
using EntitySpaces.Interfaces;

namespace TorvaLor.LiveChat.DataModel
{
    public partial class PortalSetting
    {
        public static void Delete(int portalId, string settingName)
        {
            var setting = new PortalSetting();
            setting.PortalId = portalId;
            setting.SettingName = settingName;
            // Makes the new entity count as an unchanged existing row, so MarkAsDeleted then
            // yields a delete by key rather than acting on an unsaved entity.
            setting.AcceptChanges();
            setting.MarkAsDeleted();
            setting.Save();
        }

        /// <summary>
        /// Same as the overload above, but saves with the given SQL access type instead of the
        /// connection's.
        /// </summary>
        public static void Delete(int portalId, string settingName, esSqlAccessType sqlAccessType)
        {
            var setting = new PortalSetting();
            setting.PortalId = portalId;
            setting.SettingName = settingName;
            setting.AcceptChanges();
            setting.MarkAsDeleted();
            setting.Save(sqlAccessType);
        }
    }
}
