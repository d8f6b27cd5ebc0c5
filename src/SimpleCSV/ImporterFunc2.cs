/*
 * This is an internal, non-generic string-to-object parser; it shares its name with the generic
 * delegate, and the two are told apart by arity.
 */
namespace SimpleCSV {
    internal delegate object ImporterFunc(string str);
}
