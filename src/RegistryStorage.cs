/*
 * Keeps the page visibility under one current-user registry key. SaveBeforeExit writes it, and
 * DeleteRegistry removes the whole key so that later reads show only what was saved afterward.
 */
using Microsoft.Win32;

namespace WindowsForms
{
    /// <summary>
    /// 页面显示状态
    /// </summary>
    enum PageVisibility
    {
        Show,
        Hide
    }

    /// <summary>
    /// 程序设置的注册表存储，位于 HKEY_CURRENT_USER\Software\WindowsForms
    /// </summary>
    static class RegistryStorage
    {
        private const string KeyPath = @"Software\WindowsForms";

        /// <summary>
        /// 退出前保存页面显示状态
        /// </summary>
        /// <param name="visibility">页面显示状态</param>
        public static void SaveBeforeExit(PageVisibility visibility)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyPath))
            {
                // The value is stored as the enum name, so Hide reads back as the string "Hide".
                key.SetValue("PageVisibility", visibility.ToString());
            }
        }

        /// <summary>
        /// 删除程序的注册表项及其所有值，不存在时不做任何事
        /// </summary>
        public static void DeleteRegistry()
        {
            Registry.CurrentUser.DeleteSubKeyTree(KeyPath, false);
        }
    }
}
