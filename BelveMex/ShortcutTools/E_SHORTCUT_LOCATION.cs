namespace ShortcutTools
{
    /// <summary>
    /// Where ShortcutMgr puts a shortcut; it travels as an int through DataMenuItem.ItemData.
    /// </summary>
    public enum E_SHORTCUT_LOCATION
    {
        E_LOCATION_FAVORITES,
        E_LOCATION_LINKS,
        E_LOCATION_DESKTOP,
        E_LOCATION_QUICK_LAUNCH,
        E_LOCATION_WR_TOOLBAR
    }
}
