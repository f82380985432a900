/*
 * Lists, adds, updates and disables POS payment types through the PosPaymentType endpoints. Each
 * call goes straight to HttpClientHelper with no error handling.
 */
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.POS;
using System.Net.Http;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
namespace GaldaTra.Common.Services.Administration
{
    public class PosPaymentTypeService
    {
        private readonly HttpClientHelper httpClientHelper;

        public PosPaymentTypeService(HttpClientHelper httpClientHelper)
        {
            this.httpClientHelper = httpClientHelper;
        }
        
        /// <summary>
        /// Only the enabled payment types are requested, so disabled ones do not appear in this
        /// list.
        /// </summary>
        public async Task<IEnumerable<PaymentType>> GetPaymentTypes()
        {
            return await httpClientHelper.Get<IEnumerable<PaymentType>>($"api/PosPaymentType/GetEnabledPaymentTypes", true);
        }
        public async Task<PaymentType> Add(PaymentType PaymentType)
        {
            return await httpClientHelper.Add<PaymentType, PaymentType>($"api/PosPaymentType/AddPaymentType", PaymentType,true);
        }
        public async Task<PaymentType> Update(byte id, PaymentType PaymentType)
        {
            return await httpClientHelper.Update<PaymentType, PaymentType>($"api/PosPaymentType/UpdatePaymentType/{id}", PaymentType, true);
        }
        /// <summary>
        /// Disabling is an Update to its own path, with the byte id (0 to 255) in the URL and the
        /// payment type as the body, in the same form as Update.
        /// </summary>
        public async Task<PaymentType> Disable(byte id, PaymentType PaymentType)
        {
            return await httpClientHelper.Update<PaymentType, PaymentType>($"api/PosPaymentType/DisablePaymentType/{id}", PaymentType, true);
        }


    }
}
