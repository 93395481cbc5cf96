using System;
using System.Reflection;

namespace DalveRo.Kit.Events
{
    /// <summary>
    /// Holds a delegate either strongly (keep alive) or through a weak reference to its target,
    /// so a weak subscriber can be collected; Target is then null.
    /// </summary>
    public class DelegateReference : IDelegateReference
    {
        private readonly Delegate fDelegate;
        private readonly WeakReference fTarget;
        private readonly MethodInfo fMethod;
        private readonly Type fType;

        public DelegateReference(Delegate @delegate, bool keepAlive)
        {
            if (keepAlive || @delegate.Target == null)
            {
                this.fDelegate = @delegate;
                return;
            }

            this.fTarget = new WeakReference(@delegate.Target);
            this.fMethod = @delegate.Method;
            this.fType = @delegate.GetType();
        }

        public Delegate Target
        {
            get
            {
                if (this.fDelegate != null) return this.fDelegate;

                var target = this.fTarget.Target;
                return target == null ? null : Delegate.CreateDelegate(this.fType, target, this.fMethod);
            }
        }
    }
}
