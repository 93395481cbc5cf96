/*
 * Maps Markdown node types to their registered handlers and remembers the last looked-up type and
 * handler, so repeated lookups of one type skip the dictionary.
 */
using System;
using System.Collections.Generic;
using Markdig.Syntax;

namespace DalveRo.MD.Dita
{
    sealed class HandlerManager
    {
        readonly Dictionary<Type, IHandler> fHandlers = new Dictionary<Type, IHandler>();
        Type fCurrentType;
        IHandler fCurrentHandler;

        public void Add(IHandler handler)
        {
            // Keyed by exact runtime type: a second handler for the same type makes Dictionary.Add
            // throw, and subclasses of a registered type get no handler.
            fHandlers.Add(handler.ObjectType, handler);
        }

        public IHandler Get(IMarkdownObject obj)
        {
            Type objType = obj.GetType();
            // A cached null is not reused: a miss falls through to the dictionary again.
            IHandler hobj = fCurrentType == objType ? fCurrentHandler : null;
            if (hobj == null)
            {
                fHandlers.TryGetValue(objType, out hobj);
            }
            fCurrentType = objType;
            fCurrentHandler = hobj;
            return hobj;
        }
    }
}
