/*
 * Defines the sequence number value that marks a rule cancel.
 */
using System.Net.Sockets;

namespace Tizen.Uix.Bixby
{   
    internal class Constant
    {
        internal static readonly int SEQUENCE_NUMBER_RULE_CANCEL = -1;
    }
}
