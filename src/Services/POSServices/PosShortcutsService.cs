/*
 * Reads the point-of-sale shortcut list and saves one edited shortcut, both through the injected
 * HttpClientHelper. The edit sends the whole shortcut view and returns the view deserialized from
 * the reply.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.POS;
using SoldaRa.PointOfSale.ViewModels;

namespace GaldaTra.Common.Services.POSServices
{
    public class PosShortcutsService
    {
        private readonly HttpClientHelper httpClientHelper;

        public PosShortcutsService(HttpClientHelper httpClientHelper)
        {
            this.httpClientHelper = httpClientHelper;
        }
        public async Task<IEnumerable<PosShortcutsView>> GetShortcuts()
        {
            return await httpClientHelper.Get<IEnumerable<PosShortcutsView>>($"api/PosShortcuts/GetPosShortcuts", true);
        }
        public async Task<PosShortcutsView> EditShortcut(PosShortcutsView Shortcut)
        {
            return await httpClientHelper.Update<PosShortcutsView,PosShortcutsView>($"api/PosShortcuts/UpdatePosShortcuts", Shortcut,true);
        }
    }
}
