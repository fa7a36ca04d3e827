/*
 * Unlocks a ship when purchased: default stats are built with Unlocked set, saved as XML in secure
 * prefs under ShipName plus "_Stats", and then the "Shop" garage menu, if it exists, marks the
 * matching entry as bought.
 */
using WelbeVel;
using WelbeVel.Serialize;
using WelbeVel.IAP;
using UnityEngine;
using WelbeVel.IAP.Products;
using WelbeVel.IAP.SpecialOffers;
using WelbeVel.Garage;

namespace BattleShip.IAP
{
    public class ShipProduct : DefaultProduct, ISpecialOffer
    {
        [Header("Ship")]
        public string ShipName;

        /// <summary>
        /// Every instance returns the same fixed text.
        /// </summary>
        public string Discount
        {
            get
            {
                return "50%";
            }
        }

        protected override void ProductPurchase()
        {
            var ship = CharacterShip.CreateDefaultShipsStats(true);
            ship.Unlocked = true;
            SecurePlayerPrefs.SetString(ShipName + "_Stats", SerializeToString.XmlSerializeToString(ship));

            ZPlayerPrefs.Save();

            GarageMenu garage = (GarageMenu)ItemSelect<GaragePlayer>.GetInstance("Shop");
            if (garage != null)
            {
                int itemIndex = garage.Items.FindIndex(x => x.ShipID == ShipName);

                // FindIndex gives -1 when no garage item has this ShipID; then only the stored
                // stats change.
                if (itemIndex != -1)
                {
                    garage.ItemPurchased(itemIndex);
                    garage.Items[itemIndex].ShipStatsChanged();
                }
            }
        }
    }
}
