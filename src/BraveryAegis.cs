/*
 * Aegis with no added behaviour; everything comes from the Aegis base class.
 */
using UnityEngine;

namespace Pankapu
{
    public class BraveryAegis : Aegis
    {
        
    }
}
