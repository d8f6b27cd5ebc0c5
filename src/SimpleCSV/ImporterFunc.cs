/*
 * This generic delegate parses one input string into a value of type Value.
 */
namespace SimpleCSV {
    public delegate Value ImporterFunc<Value>(string input);
}
