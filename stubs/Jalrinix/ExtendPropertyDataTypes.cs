// Stand-in for the maker's Jalrinix.ExtendPropertyManagement library, which no registry here
// serves: the data type enum of an item; no member of it is used.
namespace Jalrinix.ExtendPropertyManagement.ExtendProperties
{
    public enum ExtendPropertyDataTypes
    {
    }
}
