/*
 * Offer type codes start at 1, so no member is 0, and OFFER_AMAZON_CE_UPGRADE_FOR_FREE is 7.
 */
namespace adsystem
{
    public enum EOfferTypes
    {
        OFFER_HALf_OF_GAME_COST = 1,
        OFFER_RESERVED,
        OFFER_BUY_FOR_HALF_PRICE,
        OFFER_SPECIAL_GAME,
        OFFER_AMAZON_FULL_GAME_SALE,
        OFFER_AMAZON_POINTS_FOR_FREE,
        OFFER_AMAZON_CE_UPGRADE_FOR_FREE,
    };
}
