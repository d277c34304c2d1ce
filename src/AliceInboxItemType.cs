/*
 * Declares inbox item kinds, numbered from UserCake at zero.
 */
using LitJson;

public enum AliceInboxItemType
{
    UserCake = 0,
    FromWelrelio,
    FromSponsor,
}
