/*
 * Holds a replaceable predicate, true by default, that HookAimRenderer asks before treating a
 * highlighted collider as a hook target.
 */
using System;
using UnityEngine;

namespace peldador.Skyfish.Weapons
{
    public sealed class HookEvaluator : MonoBehaviour
    {
        private Func<bool> _mAcceptsHookEvaluator = new Func<bool>(()=> { return true; });

        public Func<bool> AcceptsHookEvaluator 
        {
            get 
            {
                return _mAcceptsHookEvaluator;
            } 
            set 
            {
                _mAcceptsHookEvaluator = value;
            } 
        }
    }
}
