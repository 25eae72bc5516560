/*
 * Static entry point for purchasing, backed by one shared Controller. StartPurchase refuses to
 * start while paid G stones are above 10000. Otherwise it pushes a screen darkening and pops it
 * from the controller's start callback. FetchProducts asks the store about every configured
 * product ID and reduces the result to a success flag plus the product list. BuyProduct forwards
 * to the link with an empty third argument.
 */
using System.Collections.Generic;
using System.Linq;
using QuateMex;
using Galvezo.UI;
using Galvezo.Utility;

namespace Galvezo.Purchase
{
    public static class System
    {
        private static readonly Controller controller = new Controller();

        public static void StartPurchase()
        {
            // The test is strictly greater than, so a paid count of exactly 10000 may still start
            // a purchase, while 10001 shows the fixed limit message.
            if (Models.Player.Player.Instance.BagInformation.GStone.Paid > 10000)
            {
                ControllerExtension.ShowTextDialog(Utility.SingletonMonoBehaviour<UI.Controller>.Instance,
                    "Gストーンが所持数上限に達してるため購入を行うことができません。", null);
                return;
            }

            // Push here is paired with Pop in the start callback. That callback runs once the age
            // check has emitted, before a window is added.
            UI.Darken.Instance.Push();
            controller.StartPurchase(() => { UI.Darken.Instance.Pop(); });
        }

        public static void FetchProducts(global::System.Action<bool, IEnumerable<ProductInfo>> fetchProductsCallback)
        {
            // The IDs come from every StoreProduct setting, in settings order, and are passed to
            // the link as a lazy sequence.
            var productIds = Singleton<Locator>.Instance.StoreProduct.Settings.Select(x => x.ProductId);
            LinkPurchase.FetchProducts(productIds,
                (result, products) => { fetchProductsCallback(result.IsSuccess, products); });
        }

        public static void BuyProduct(string productId, string gameInfo, LinkPurchase.BuyProductCallback callback)
        {
            LinkPurchase.BuyProduct(productId, gameInfo, string.Empty, callback);
        }

        #region モック用データ

        private static readonly List<ProductInfo> products = new List<ProductInfo>()
        {
            new ProductInfo("Editor0", "Gストーン 50g", "\\100", 100, "50個"),
            new ProductInfo("Editor1", "Gストーン 500g", "\\1000", 1000, "500個"),
            new ProductInfo("Editor2", "Gストーン 1200g", "\\2400", 2400, "1200個"),
            new ProductInfo("Editor3", "Gストーン 2400g", "\\4800", 4800, "2400個"),
            new ProductInfo("Editor4", "Gストーン 4800g", "\\9600", 9600, "4800個"),
            new ProductInfo("Editor5", "Gストーン 9600g", "\\19800", 19800, "9600個")
        };

        #endregion
    }
}
