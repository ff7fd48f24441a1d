/*
 * Base of every model and service, holding an onChange callback that models such as products
 * invoke when their text changes.
 */
using System;
using UnityEngine;

namespace MiroLor
{
    public abstract class Model
    {
        public Action onChange;
        protected Model() { }
    }
}
