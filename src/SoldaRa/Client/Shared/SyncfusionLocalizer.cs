/*
 * Gives Syncfusion components their text from the SfResources table, or the key itself when no
 * entry exists.
 */
using Syncfusion.Blazor;
using GaldaTra.Common.Resources;

namespace SoldaRa.Client.Shared
{
    public class SyncfusionLocalizer : ISyncfusionStringLocalizer
    {
        public string GetText(string key)
        {
            return SfResources.ResourceManager.GetString(key) ?? key;
        }

        public System.Resources.ResourceManager ResourceManager => SfResources.ResourceManager;
    }
}
