/*
 * Tests the Await step chain, only on a page with a #UnitTests element. Each test hands an async
 * method and its arguments to the harness through AddAw, then checks the finished Await's Result
 * and named values; one method stops its chain with Exit, the other with ThrowEx.
 */
using System;
using System.Html;
using System.Runtime.CompilerServices;
using jQueryApi;
using PnxBase;
using Project;

namespace ZendeNex
{

	#region Await UnitTests

	public class AwaitUnitTests : UnitTest
	{
		/// <summary>
		/// The check runs inside a committed Await step, so tests start only when that step runs
		/// and only if #UnitTests is present.
		/// </summary>
		static AwaitUnitTests()
		{
			(new Await()).AddDx(delegate(Await a)
			{
				if (jQuery.Select("#UnitTests").Length > 0) new AwaitUnitTests();
			}).Commit();
		}

		public AwaitUnitTests()
		{
			Initialize(jQuery.Select("#UnitTests"));
			AddTest(TestAwaits);
			AddTest(TestAwaitThrow);
			RunTests();
		}

		public void TestAwaits()
		{
			BeginSet("Test Await scenarios");

			NewTest("Verify Await Exit");

			AddAw(TestExitAw, "arg1", true);
			VerIf(delegate(Await aw) { return (string)aw.Result == "exitValue"; }, "exit value correct");
			VerIf(delegate(Await aw) { return (string)aw["arg1"] == "arg1"; }, "arg1 value correct");
			VerIf(delegate(Await aw) { return (bool)aw["arg2"]; }, "arg2 value correct");
			VerIf(delegate(Await aw) { return (string)aw["value1"] == "value1"; }, "value1 value correct");
			// These checks expect that steps after Exit do not run, so value2 stays null and
			// Result keeps the exit value, while the Always step still runs.
			VerIf(delegate(Await aw) { return (string)aw["value2"] == null; }, "value2 value null as required");
			VerIf(delegate(Await aw) { return (string)aw["always"] == "always"; }, "always value correct");

			EndSet();
		}

		public void TestAwaitThrow()
		{
			bool happened = false;
			BeginSet("Test Await Throw scenarios");

			NewTest("Verify Await ThrowEx");

			AddAw(TestThrowAw, "arg1", true);
			VerIf(delegate(Await a) { return happened; }, "this happens because the handler did not rethrow");

			VerIf(delegate(Await aw) { return (string)aw.Result == "doneInHandler"; }, "result is correct");

			// The handler for the awaitThrow exception sees the values set before the throw, and
			// by calling Done it supplies the Result the second check expects.
			HandleDl("awaitThrow", delegate(Await aw)
			{
				happened = true;

				Verify(delegate() { return (string)aw.Result == "result"; }, "result value correct");
				Verify(delegate() { return (string)aw["arg1"] == "arg1"; }, "arg1 value correct");
				Verify(delegate() { return (bool)aw["arg2"]; }, "arg2 value correct");
				Verify(delegate() { return (string)aw["value1"] == "value1"; }, "value1 value correct");
				Verify(delegate() { return (string)aw["value2"] == null; }, "value2 value null as required");
				Verify(delegate() { return (string)aw["always"] == "always"; }, "always value correct");
				WriteBlock(Await.Thrown.ToString());

				aw.Done("doneInHandler");
			});

			EndSet();
		}

		public void TestExitAw(Await awp, string arg1, bool arg2)
		{
			(new Await()).AddDx(delegate(Await aw)
			{
				aw["arg1"] = arg1;
			}).AddDx(delegate(Await aw)
			{
				aw["arg2"] = arg2;
			}).AddDx(delegate(Await aw)
			{
				aw["value1"] = "value1";
			}).AddDx(delegate(Await aw)
			{
				aw.Result = "notThis";
			}).AddDx(delegate(Await aw)
			{
				// Exit sets Result to exitValue after notThis was set; the two steps below are the
				// ones the checks expect to be skipped.
				aw.Exit("exitValue");
			}).AddDx(delegate(Await aw)
			{
				aw.Result = "notThisEither";
			}).AddDx(delegate(Await aw)
			{

				aw["value2"] = "value2";
			}).Always(delegate(Await aw)
			{
				aw["always"] = "always";
			}).Commit(awp);
		}

		public void TestThrowAw(Await awp, string arg1, bool arg2)
		{
			(new Await()).AddDx(delegate(Await aw)
			{
				aw["arg1"] = arg1;
			}).AddDx(delegate(Await aw)
			{
				aw["arg2"] = arg2;
			}).AddDx(delegate(Await aw)
			{
				aw["value1"] = "value1";
			}).AddDx(delegate(Await aw)
			{
				aw.Result = "result";
			}).AddDx(delegate(Await aw)
			{
				// Mirrors TestExitAw but leaves by throwing, so the handler rather than Exit ends
				// the chain.
				aw.ThrowEx(new Exception("awaitThrow"));
			}).AddDx(delegate(Await aw)
			{
				aw.Result = "notThisEither";
			}).AddDx(delegate(Await aw)
			{
				aw["value2"] = "value2";
			}).Always(delegate(Await aw)
			{
				aw["always"] = "always";
			}).Commit(awp);
		}
	}
	#endregion
}
