// The host's part of the Lobby scene for the footer's menu and what it opens (player info, help and contact, account
// backup, the other support pages, the G-stone balance), and for the header's G-stone display with the purchase it starts.
using System;
using System.Collections.Generic;
using Galvezo.UI;
using UnityEngine;

namespace Galvezo.Host
{
    public static partial class Scenes
    {
        /// <summary>Window prefabs of the menu and the purchase in the Lobby scene's "LobbyPrefabHolder".</summary>
        public static readonly Dictionary<WindowType, Type> MenuWindows = new Dictionary<WindowType, Type>
        {
            { WindowType.Header, typeof(HeaderInformation) },
            { WindowType.Menu, typeof(Galvezo.UI.Menu.MenuWindow) },
            { WindowType.DetailOwnPlayer, typeof(OwnPlayerProfile) },
            { WindowType.AccountBackupCaution, typeof(Galvezo.UI.AccountBackup.AccountBackupCaution) },
            { WindowType.AccountPassword, typeof(Galvezo.UI.AccountBackup.InputAccountPassword) },
            { WindowType.AccountBackupRegistered, typeof(Galvezo.UI.AccountBackup.RegisteredAccountBackup) },
            { WindowType.SupportOtherWindow, typeof(SupportOthersWindow) },
            { WindowType.GStoneDetail, typeof(Galvezo.UI.Purchase.GStoneDetail) },
            { WindowType.PurchaseAgeChecking, typeof(Galvezo.UI.Purchase.PurchaseAgeChecking) },
            { WindowType.PurchaseParentalConsenting, typeof(Galvezo.UI.Purchase.PurchaseParentalConsenting) },
            { WindowType.Purchase, typeof(Galvezo.UI.Purchase.Purchase) },
            { WindowType.PurchaseHistory, typeof(Galvezo.UI.Purchase.PurchaseHistory) },
        };

        /// <summary>The menu's and the purchase's windows in the lobby's holder, with the named parts their code finds: the close
        /// buttons found by path, the input fields whose typed text the windows read from their Text, a product's G-stone icon
        /// (a button on its background), and the buttons the prefabs wire to the windows' methods. The header's G-stone display
        /// (its purchase button) opens with the scene, beside the footer.</summary>
        static void BuildMenuScreens(PrefabHolder holder)
        {
            AddPrefabs(holder, MenuWindows);
            holder.awakeInstantiate.Add(new PrefabHolder.AwakeInstantiate { key = WindowType.Header.ToString(), layer = Layer.BackFront, createType = CreateType.DontDestroyInScene });
            Calls(Prefab<HeaderInformation>(holder), "OpenPurchaseWindow");
            Calls(Prefab<Galvezo.UI.Menu.MenuWindow>(holder), "OnClickPlayerInfo", "OnClickHelp", "OnClickSuccession", "OnClickOther", "OnClickContact");
            Part<UnityEngine.UI.Button>(Prefab<OwnPlayerProfile>(holder).transform, "Common_PopWindowBg/Button_Common@button");
            Part<Galvezo.UI.Button>(Prefab<SupportOthersWindow>(holder).transform, "Button_Common@button");
            Calls(Prefab<Galvezo.UI.AccountBackup.AccountBackupCaution>(holder), "OnClickOK");
            var password = Prefab<Galvezo.UI.AccountBackup.InputAccountPassword>(holder);
            Typed(password, "passwordText");
            Calls(password, "OnDecided");
            var age = Prefab<Galvezo.UI.Purchase.PurchaseAgeChecking>(holder);
            foreach (var field in new[] { "yearText", "monthText", "dayText" }) Typed(age, field);
            Calls(age, "CompleteAgeInputting");
            Calls(Prefab<Galvezo.UI.Purchase.PurchaseParentalConsenting>(holder), "ConsentWithParent");
            var purchase = Prefab<Galvezo.UI.Purchase.Purchase>(holder);
            Calls(purchase, "OpenPurchaseHistory");
            var product = Get<Galvezo.UI.Purchase.PurchaseProduct>(purchase, "productPrefab");
            Get<IconImage>(Get<Galvezo.Icon.ItemIcon>(product, "gstoneIcon"), "backgroundImage").gameObject.AddComponent<Galvezo.UI.Button>();
            Calls(product, "BuyProduct");
        }

        /// <summary>An input field whose text component is a window's Text.</summary>
        static void Typed(Window window, string text)
        {
            var shown = Get<UnityEngine.UI.Text>(window, text);
            shown.gameObject.AddComponent<UnityEngine.UI.InputField>().textComponent = shown;
        }
    }
}
