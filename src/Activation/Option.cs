/*
 * Declares one four-member enum and nothing else.
 */
namespace Activation {
    /// <summary>
    /// Members default to underlying int values 0 through 3, in the order declared.
    /// </summary>
    public enum Option { Zero, One, Two, Three }
}
