/*
 * Kinds of diff edit: removed text, added text, or unchanged text.
 */
namespace DiffMatchPatch {
    public enum Operation {
        DELETE = 0, INSERT = 1, EQUAL = 2
    }
}
