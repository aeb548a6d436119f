/*
 * Supplies the project-level settings that the MyBase framework reads through overridden
 * properties: CSS for a fixed popup note and its textarea, a script path, and the project name.
 * Stats only holds three integer counters, and KyLoadFwPage is a constant page-event key.
 */
using System;
using jQueryApi;
using ZendeNex;

namespace Plates
{
    public sealed class Stats
    {
        public Int32 segs;
        public Int32 segwords;
        public Int32 yattawords;
    }
    public class MyConfig : MyBase
    {
        public const string VirtualProjectCss = @"
#MyPopNote {
    position: fixed;
    top: 50px;
    left: 300px;
    width: 300px;
    height: 200px;
    border: 1px solid #999;
    z-index: 9999;
}
#MyPopNote textarea {
    padding: 2px 5px;
    width: 290px;
    height: 196px;
    margin: 0;
    font-family: 'Courier New';
    font-size: 12pt;
    background-color: #FFD;
    border: none;
}
";
        /// <summary>
        /// Each override returns its public constant, so the same value is readable statically or
        /// through the base type.
        /// </summary>
        public override string ProjectCss { get { return VirtualProjectCss; } }

        public const string VirtualChangeFile = "../../torrador/js/Plates.js";
        public override string ChangeFile { get { return VirtualChangeFile; } }

        public const string VirtualProjectName = "Plates";
        public override string ProjectName { get { return VirtualProjectName; } }

        //Page events
        public const string KyLoadFwPage = "LoadFwPage"; //don't change value no matter what

    }
}
