/*
 * Carries the exchange kind, product id and map id into the card exchange panel.
 */
namespace Client
{
    public class ExchangeParam
    {
        public CARDEXCHANGTYPE cardType;
        public int productId;
        public int mapId;
    }
}
