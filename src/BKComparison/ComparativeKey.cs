/*
 * How a watched value is compared with its trigger value; ValueWatcher parses the name from its
 * second attribute, for example "GreaterOrEqual".
 */
namespace BKComparison
{
    public enum ComparativeKey
    {
        Equal,
        Different,
        Greater,
        GreaterOrEqual,
        Less,
        LessOrEqual
    }
}
