/*
 * Base for a purchasable amount of one currency; subclasses set currencyName and quantity and
 * decide in Consume how to grant it.
 */
using Jalbelio.Currencies;

namespace MHIAP {
  public abstract class IAPProduct {
    protected CurrencyName currencyName;
    protected string name;
    protected int quantity;

    public abstract void Consume(PurchaseResult purchaseResult);

    public IAPProduct(string name = "") {
      this.name = name;
    }

    public int GetQuantity() {
      return quantity;
    }

    public string GetName() {
      return name;
    }

    public CurrencyName GetCurrencyName() {
      return currencyName;
    }

    public override string ToString() {
      // Example: Coins with quantity 100 prints "[Coins] 100".
      return "[" + currencyName + "] " + quantity;
    }
  }
}
