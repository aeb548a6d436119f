/*
 * Runs browser-side test suites built on Await: a subclass calls Initialize with a container,
 * queues sets with BeginSet, NewTest, the VerIf, VerEx and TstDx steps and EndSet, then calls
 * RunTests to commit the chain. The building calls only count tests and add steps; titles,
 * counters and results are written later, when the steps run in order. Because Verify reads the
 * shared TestItem, every queued step first restores the item captured when it was built. Output
 * goes as li elements into a #Log list, with a per-set result header filled in by EndSet and a
 * #MasterRun header summarized at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Html;
using System.Html.Media.Graphics;
using jQueryApi;


namespace ZendeNex
{
    public class UnitTest : Await
    {
        /// <summary>
        /// TestNum counts tests as they start and AllTests counts tests queued at build time,
        /// giving "Running 3 of 10".
        /// </summary>
        public int TestNum;
        public int AllPassed;
        public int AllFailed;
        public int AllTests;
        /// <summary>
        /// Number of the test now running, reported in the header if the run aborts.
        /// </summary>
        public int ThisTestNum;

        /// <summary>
        /// Per-set counters, zeroed by BeginSet's step and added into the All totals by EndSet's
        /// step.
        /// </summary>
        public int Passed;
        public int Failed;
        public int Total;
        public int AllTotal;

        private string _name;
        /// <summary>
        /// _totalInSet counts NewTest calls since the last BeginSet at build time; _totalSets
        /// counts BeginSet calls and numbers the TestResults header ids.
        /// </summary>
        private int _totalInSet;
        private int _totalSets;

        protected jQueryObject Div;

        protected jQueryObject Log;
        /// <summary>
        /// Collects every html item written, alongside what is appended to the page.
        /// </summary>
        private string _log = "";

        protected UnitTestItem TestItem;
        protected UnitTestItem SetItem;

        private int AllStartTime;
        private int AllEndTime;

        private const string LogClassName = "LogClass";

        // Initialize ............................................
        //
        protected void Initialize(jQueryObject div)
        {
            // Must run before any write, since PrintLine throws while Log is null; it also resets
            // the run totals and starts the timer.
            AllTests = TestNum = AllTotal = AllFailed = AllPassed = 0;
            AllStartTime = Date.Now.GetTime();

            div.Empty();
            MyCss.AddStyleOnce(typeof(UnitTest).FullName, Css);
            Div = div;
            Div.AddClass(LogClassName).Append("<ul id='Log'></ul>");
            // The list is found by the id #Log, so the page is expected to hold one runner's log.
            Log = jQuery.Select("#Log");
            // Delegated body handlers: a plain left-click opens a closed block, a ctrl-click
            // closes an open one.
            jQuery.FromObject(Document.Body).On("click", "li.closed,li.closed xmp", delegate(jQueryEvent e) {
                if (e.Button == 0)
                    jQuery.FromElement(e.Target).Closest("li").RemoveClass("closed").AddClass("open");
            });
            jQuery.FromObject(Document.Body).On("click", "li.open,li.open xmp", delegate(jQueryEvent e) {
                if (e.CtrlKey)
                    jQuery.FromElement(e.Target).Closest("li").RemoveClass("open").AddClass("closed");
            });

        }


        // PrintLine .............................
        //
        private void PrintLine(string msg)
        {
            if (Log != null)
            {
                Log.Append(msg);
            }
            else
            {
                throw new Exception("UnitTest log not initialized");
            }
        }

        // WriteBlock ...........................................
        //
        protected void WriteBlock(string msg)
        {
            msg = msg.Replace("\t", "    ");
            // The text goes inside xmp so it is shown literally, and the item starts closed,
            // clipped to 16px.
            msg = "<li class='info closed' title='click to open, ctrl-click to close'><xmp>{0}</xmp></li>".Fmt(msg);
            _log += msg;
            PrintLine(msg);
        }

        // WriteTitle .............................
        //
        protected void WriteTitle(string msg)
        {
            msg = msg.Replace("\t", "    ");
            msg = "<li class='info title'>{0}</li>".Fmt(msg);
            _log += msg;
            PrintLine(msg);
        }

        // WriteError .............................
        //
        protected void WriteError(string msg)
        {
            msg = msg.Replace("\t", "    ");
            msg = "<li class='error failed'><label>Error</label> {0}</li>".Fmt(msg);
            _log += msg;
            PrintLine(msg);
        }


        // Verify .........................................
        //
        [AlternateSignature]
        protected extern void Verify(Func<bool> fn);

        [AlternateSignature]
        protected extern void Verify(Func<bool> fn, Func<string> msgFn);


        // Verify ........................................
        //
        protected void Verify(Func<bool> fn, string msg)
        {
            Inform.Debug("type={0}, msg={1}", Type.GetScriptType(msg), msg);
            // Through the alternate signatures msg may be a function at run time; it is detected
            // by script type and called for the text.
            if (Type.GetScriptType(msg) == "function")
            {
                var msgFn = (Func<string>)(object)msg;
                msg = msgFn();
            }
            bool passed;
            try
            {
                // The result is kept in TestItem.Verified for VerifyEx; a predicate that throws
                // counts as failed.
                passed = TestItem.Verified = fn();
            }
            catch
            {
                passed = TestItem.Verified = false;
            }
            if (passed)
            {
                msg = "<li class='passed result'><label>Passed</label> {0}</li>".Fmt(msg ?? "");
                Passed++;
            }
            else
            {
                // A failed line falls back from the message to the predicate source set by VerIf
                // or VerEx, then to fn's own text.
                msg = "<li class='failed result'><label>Failed</label> <span class='not'>{0}</span></li>".Fmt(msg ?? TestItem.VerFnStr ?? fn.ToString());
                Failed++;
            }
            Total++;
            // An error left in session under NsbLastError is printed after the result; NewTest
            // clears it when each test starts.
            var e = (string)Storage.GetSession("NsbLastError");
            _log += msg;
            PrintLine(msg);
            if (!String.IsNullOrEmpty(e))
                WriteError(e);
            // Cleared so that a later direct Verify does not report this predicate's source.
            TestItem.VerFnStr = null;
        }

        // VerifyEx .........................................
        //
        [AlternateSignature]
        protected extern void VerifyEx(Func<bool> fn);

        [AlternateSignature]
        protected extern void VerifyEx(Func<bool> fn, Func<string> msgFn);

        // VerifyEx ........................................
        //
        protected void VerifyEx(Func<bool> fn, string msg)
        {
            Verify(fn, msg);
            // A failed check stops the chain; the Always step in RunTests then reports the run as
            // aborted.
            if (TestItem.Verified == false)
                Abort();
        }

        // VerIf  ....................................
        //
        [AlternateSignature]
        protected extern UnitTest VerIf(Func<Await, bool> fn);

        [AlternateSignature]
        protected extern UnitTest VerIf(Func<Await, bool> fn, Func<string> msgFn);


        protected UnitTest VerIf(Func<Await, bool> fn, string msg)
        {
            // The item is captured at build time, since later NewTest calls replace TestItem
            // before this step runs.
            var ti = TestItem;
            var cFn = fn.ToString();
            AddDx(delegate(Await aw) {
                TestItem = ti;
                ti.VerFnStr = cFn;
                Verify(() => fn(aw), msg);
            });
            return this;
        }

        // VerEx  ....................................
        //
        [AlternateSignature]
        protected extern UnitTest VerEx(Func<Await, bool> fn);



        protected UnitTest VerEx(Func<Await, bool> fn, string msg)
        {
            // Same as VerIf, but a failure aborts the remaining steps through VerifyEx.
            var ti = TestItem;
            var cFn = fn.ToString();
            AddDx(delegate(Await aw) {
                TestItem = ti;
                ti.VerFnStr = cFn;
                VerifyEx(() => fn(aw), msg);
            });
            return this;
        }



        // Runs fn as a chained step, logging any exception it throws.
        protected UnitTest TstDx(Action<Await> fn)
        {
            // An exception is printed as an Excep line without counting in Failed, and the chain
            // carries on.
            var ti = TestItem;
            AddDx(delegate(Await aw) {
                TestItem = ti;
                try
                {
                    fn(aw);
                }
                catch (Exception ex)
                {
                    PrintLine("<li class='failed'><label>Excep</label> {0}</li>".Fmt(ex.Message));
                }
            });
            return this;
        }

        // Runs fn as a chained step, logging any exception it throws.
        protected UnitTest TstDl(Action<Await> fn)
        {
            // Same as TstDx, but the step is added through AddDl.
            var ti = TestItem;
            AddDl(delegate(Await aw) {
                TestItem = ti;
                try
                {
                    fn(aw);
                }
                catch (Exception ex)
                {
                    PrintLine("<li class='failed'><label>Excep</label> {0}</li>".Fmt(ex.Message));
                }
            });
            return this;
        }


        protected void NewTest(string name)
        {
            AllTests++;
            TestItem = new UnitTestItem(name);
            var ti = TestItem;
            // Numbering is fixed at build time, e.g. the third NewTest after BeginSet gets Num 3
            // and shows "3. name (3 of 5)" because EndSet sets the set's total before any step
            // runs.
            ti.Num = ++_totalInSet;
            ti.TotalInSet = _totalInSet;
            var si = SetItem;

            AddDx(delegate(Await a) {
                ThisTestNum++;
                Storage.RemoveSession("NsbLastError");
                TestItem = ti;
                WriteTitle("<b>{0}. {1}</b> ({0} of {2})".Fmt(ti.Num, ti.Name, si.TotalInSet));
                jQuery.Select("#MasterRun").Html("Running {0} of {1}".Fmt(++TestNum, AllTests));
            });
        }



        protected UnitTest BeginSet(string name)
        {
            _totalInSet = 0;
            _totalSets++;
            SetItem = new UnitTestItem(name);
            int set = _totalSets;
            // Sets after the first get class more for extra top margin; set is captured so the
            // step writes into its own TestResults id.
            var more = _totalSets <= 1 ? "" : " class='more'";
            AddDx(delegate(Await a) {
                Total = Passed = Failed = 0;
                _name = name;
                WriteTitle("<h2{3}>{0}</h2><h3 id='TestResults{2}'>Running...</h3>"
                    .Fmt(_name, _totalSets, set, more));
            });
            return this;
        }


        // EndSet - __________________________________
        //   Note: This handles displaying the test results
        //
        protected UnitTest EndSet(Action fn)
        {
            // Captured because _totalSets may grow before the step runs, and the tally must land
            // in this set's header.
            int set = _totalSets;
            AddDx(delegate(Await a) {
                var cls = Failed > 0 ? "red" : "green";
                jQuery.Select("#TestResults" + set).Html(
                    "<span class='green'>{0}</span> Passed, <span class='{3}'>{1}</span> Failed (of {2} verifications)"
                    .Fmt(Passed, Failed, Total, cls)
                );
                AllPassed += Passed;
                AllFailed += Failed;
                AllTotal += Total;
            });
            // Runs at build time, so each NewTest step already sees the whole set's count.
            SetItem.TotalInSet = _totalInSet;
            if (fn != null)
                AddFn(fn);
            return this;
        }

        [AlternateSignature]
        protected UnitTest EndSet() { return EndSet(null); }



        // AddTest ...................
        //
        protected void AddTest(Action test)
        {
            // Runs at once; the test only queues steps on this chain.
            test();
        }

        // RunTests ........................
        //
        protected void RunTests()
        {
            Div.Prepend("<h1 id='MasterRun'>Running...</h1>");
            Always(delegate(Await a) {
                AllEndTime = Date.Now.GetTime();
                var et = (AllEndTime - AllStartTime) / 1000;
                // An abort is reported before failures; only a run with no failures shows the
                // elapsed seconds since Initialize.
                if (AbortFlag)
                {
                    jQuery.Select("#MasterRun").Html("<span class='red'>Aborted</span> on test {0} of {1} tests".Fmt(ThisTestNum, AllTests));
                }
                else if (AllFailed > 0)
                {
                    jQuery.Select("#MasterRun").Html("Done with {0} tests, <span class='green'>{1}</span> verified, and <span class='red'>{2}</span> failed".Fmt(AllTests, AllPassed, AllFailed));
                }
                else
                {
                    jQuery.Select("#MasterRun").Html("Done with {0} tests and {1} verifications in {2} sec".Fmt(AllTests, AllPassed, et));
                }
            });
            Commit();
        }

        // DeleteTestsAw ........................
        //
        public static void DeleteTestsAw(Await awp)
        {
            // Waits for the session lock, sends a deleteTests transaction for Snsb.MasterId and
            // returns the result field of SqlReturn.
            new Await().
            AddAw(BrowserUser.WaitSessionLockAw).
            AddDl(delegate(Await aw) {
                var d = new Dictionary("userId", Snsb.MasterId);
                SqlThings.RawTransactAw(aw, d, "deleteTests");
            }).AddDx(delegate(Await aw) {
                aw.Result = ((Dictionary)aw["SqlReturn"])["result"];

            }).Commit(awp);
        }

        /* CSS STUFF ................. */
        private const string Css = @"
h1#MasterRun { margin-bottom: 20px; }
div.LogClass h2 {
    border-top: 2px solid rgba(0,0,0,.2);
}
div.LogClass h2.more {
    margin-top: 50px;
}
div.LogClass h3  {
    font-size: 120%;
    margin: 0 0 8px 0;
}
div.LogClass ul {
    list-style: none outside;
    margin-left: 30px;
}
div.LogClass ul li {
    list-style: none;
}
div.LogClass ul li.result {
    margin-left: 36px;
}
div.LogClass ul li.title {
    list-style-type: none;
    margin-left: -20px;
}
div.LogClass ul li.error {
    list-style-type: none;
    margin-left: 0;
}
div.LogClass ul li.closed {
    height: 16px;
    overflow: hidden;
}
div.LogClass ul li.closed:hover {
    cursor: pointer;
}
div.LogClass li label {
    display: inline-block;
    width: 50px;
}
div.LogClass li.passed label {
    color: #090;
}
div.LogClass li.failed label {
    color: #900;
}
div.LogClass xmp {
    margin: 0 0 0 56px;
    padding: 0 0 0 5px;
    border-left: 2px solid #9af;
    font-size: 10pt;
    line-height: 16px;
}
div.LogClass li.failed span.not {
    color: #900;
}
div.LogClass li.failed span.not:before {
    content: 'not ';
    color: #009;
}
div.LogClass .red {
    color: #900;
}
div.LogClass .green {
    color: #090;
}
";

    }  // UnitTest



    /// <summary>
    /// Verified holds the latest verification outcome; VerFnStr holds predicate source that is used
    /// once, by the next verification.
    /// </summary>
    public sealed class UnitTestItem
    {
        public bool Verified;
        public string Name;
        /// <summary>
        /// Num is the 1-based position within its set; on a set item TotalInSet holds the number of
        /// tests in the set.
        /// </summary>
        public int Num;
        public int TotalInSet;
        public string VerFnStr;

        public UnitTestItem(string name)
        {
            Name = name;
        }
    } // UnitTestItem







} // ZendeNex
