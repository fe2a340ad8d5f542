/*
 * Declares the public class IGAConvert, whose only member is an empty public constructor.
 */
namespace QUALAREX.DataModel
{
    public class IGAConvert
    {
        public IGAConvert()
        { }
    }
}
