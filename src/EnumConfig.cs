/// <summary>
/// The game's ids. The numbers are the ones the data file and the save use.
/// </summary>
public class EnumConfig
{
    public enum StageId { None = 0, CoffeeShop = 1, FruitBar = 2, FishHouse = 3, KebabStand = 4 }

    public enum CurrencyId { Coins = 0, Gems = 1, Ingredients = 2 }

    public enum EffectId { Coin, Diamond, Money, UpgradePiggy, CollectPiggy, RouterHit }

    public enum PopupId { ConfirmSpend = 0 }

    // One piggy for each stage.
    public enum RecollectId { None = 0, CoffeeShop = 1, FruitBar = 2, FishHouse = 3, KebabStand = 4 }

    public enum SpotId { None = 0, Decor = 1, Coffee, Cream, Blender, Fryer, BeanBar, SaladBar, Kebab, Bliny, Router }

    public enum ProductId { None = 0, Coffee, Capuccino, Frappe, FishBean, Salad, Kebab }

    public enum ObjectSpawnerId { Consumer }

    public enum GameModeId { Normal, Fast }
}
