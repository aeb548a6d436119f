using System;
using System.Collections.Generic;

namespace ZendeNex
{
    /// <summary>
    /// A chain of steps run in order. Commit starts it; a step added with AddDl or AddAw holds the
    /// chain until Done is called. When the chain ends its Always steps run, and a parent awp given
    /// to Commit receives its Result and every aw["key"] value, then goes on.
    /// </summary>
    public class Await
    {
        /// <summary>The last exception thrown with ThrowEx.</summary>
        public static Exception Thrown;

        /// <summary>An awp for callers that do not wait.</summary>
        public static readonly Await AsyncAw = new Await();

        public object Result;
        public bool AbortFlag;

        private readonly List<Action<Await>> _steps = new List<Action<Await>>();
        private readonly List<bool> _holds = new List<bool>();
        private readonly List<Action<Await>> _always = new List<Action<Await>>();
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        private readonly Dictionary<string, Action<Await>> _handlers = new Dictionary<string, Action<Await>>();
        private Await _parent;
        private Exception _thrown;
        private int _next;
        private bool _committed;
        private bool _waiting;
        private bool _inStep;
        private bool _ended;
        private bool _finished;

        public object this[string key]
        {
            get { object v; return _values.TryGetValue(key, out v) ? v : null; }
            set { _values[key] = value; }
        }

        private Await Add(Action<Await> fn, bool holds)
        {
            _steps.Add(fn);
            _holds.Add(holds);
            return this;
        }

        // AddDx .......................
        // Runs fn and goes on.
        public Await AddDx(Action<Await> fn)
        {
            return Add(fn, false);
        }

        // AddDl .......................
        // Runs fn and goes on when it calls Done.
        public Await AddDl(Action<Await> fn)
        {
            return Add(fn, true);
        }

        // AddAw .......................
        // Calls fn(aw, args) and goes on when fn's own chain commits to aw, or fn calls aw.Done.
        public Await AddAw(Action<Await> fn)
        {
            return Add(fn, true);
        }

        public Await AddAw<T1>(Action<Await, T1> fn, T1 a)
        {
            return Add(aw => fn(aw, a), true);
        }

        public Await AddAw<T1, T2>(Action<Await, T1, T2> fn, T1 a, T2 b)
        {
            return Add(aw => fn(aw, a, b), true);
        }

        // AddFn .......................
        public Await AddFn(Action fn)
        {
            return Add(aw => fn(), false);
        }

        public Await AddFn<T1>(Action<T1> fn, T1 a)
        {
            return Add(aw => fn(a), false);
        }

        // WaitDx .......................
        // Goes on once test is true, looking again on the page's timer.
        public Await WaitDx(Func<bool> test)
        {
            return Add(aw => aw.Poll(test), true);
        }

        private void Poll(Func<bool> test)
        {
            if (test())
                Done();
            else
                Snsb.Defer(() => Poll(test), 20);
        }

        public Await Always(Action<Await> fn)
        {
            _always.Add(fn);
            return this;
        }

        /// <summary>
        /// Registers fn for an exception thrown up from a child chain whose message is key; fn's
        /// aw.Done(v) lets this chain go on with Result v.
        /// </summary>
        public Await HandleDl(string key, Action<Await> fn)
        {
            _handlers[key] = fn;
            return this;
        }

        public void Commit()
        {
            Commit(null);
        }

        public void Commit(Await awp)
        {
            _parent = awp;
            _committed = true;
            Run();
        }

        private void Run()
        {
            while (!_ended && _next < _steps.Count)
            {
                var i = _next++;
                _waiting = _holds[i];
                _inStep = true;
                try
                {
                    _steps[i](this);
                }
                catch (Exception ex)
                {
                    _inStep = false;
                    ThrowEx(ex);
                    return;
                }
                _inStep = false;
                if (_waiting && !_ended)
                    return;
            }
            Finish();
        }

        public void Done()
        {
            if (!_waiting)
                return;
            _waiting = false;
            if (!_inStep)
                Run();
        }

        public void Done(object v)
        {
            Result = v;
            Done();
        }

        private void End()
        {
            _ended = true;
            _waiting = false;
            if (!_inStep)
                Finish();
        }

        // Exit .......................
        // Ends this chain with Result v; Always runs and the parent goes on.
        public void Exit(object v)
        {
            Result = v;
            End();
        }

        public void Abort()
        {
            AbortFlag = true;
            End();
        }

        public void ThrowEx(Exception ex)
        {
            Thrown = _thrown = ex;
            End();
        }

        private void Finish()
        {
            if (_finished)
                return;
            _finished = true;
            foreach (var fn in _always)
                fn(this);
            if (_parent == null)
            {
                if (_thrown != null)
                    Inform.Error("Await: {0}", _thrown);
                return;
            }
            foreach (var kv in _values)
                _parent[kv.Key] = kv.Value;
            _parent.Result = Result;
            if (_thrown != null)
                _parent.Catch(_thrown);
            else if (!AbortFlag)
                _parent.Done();
        }

        private void Catch(Exception ex)
        {
            Action<Await> handler;
            if (_handlers.TryGetValue(ex.Message, out handler))
                handler(this);
            else if (_committed)
                ThrowEx(ex);
            else
                Inform.Error("Await: {0}", ex);
        }
    }
}
