using System;
using System.Threading;
using ObroLor.Net.XAdaptor;
using ObroLor.Net.XAdaptor.PC;
using ObroLor.Tests.Middleware;
using Xunit;

namespace ObroLor.Tests.Uim
{
    /// <summary>
    /// One logged-in adaptor for the class. The pool (Sql/30_Issuance.sql) holds 8 addresses, two
    /// issued to SN2401-0001/0002 by the seed rows; later issues (tests, the example) are dropped.
    /// </summary>
    public sealed class UimSession : IDisposable
    {
        internal readonly StandInSession S = new StandInSession();
        /// <summary>
        /// Dropping old issues at construction puts the pool back to its two seed issues however
        /// earlier runs ended.
        /// </summary>
        public UimSession() { S.ConnectAndLogin(); DropTestIssues(); }
        internal void DropTestIssues()
        {
            int n;
            // Keeps only rows whose ProductID begins with SN2401-, the seed issues; the
            // affected-row count is not used.
            S.Server.Query("DELETE FROM HIST_MacIssuance WHERE ProductID NOT LIKE 'SN2401-%'", out n);
        }
        public void Dispose() { S.Dispose(); }
    }

    [Collection("XAdaptor")]
    public class IssuanceTests : IClassFixture<UimSession>
    {
        private readonly UimSession fx;
        /// <summary>
        /// Read through the fixture's manager on each access rather than stored.
        /// </summary>
        private IUIM Uim { get { return fx.S.Mgr.MgrUIMConn; } }
        public IssuanceTests(UimSession fixture) { fx = fixture; }

        [Fact]
        public void CheckIssuedIDFindsTheProductsHistory()
        {
            Assert.Equal(eResultCheck.AlreadyIssued, Uim.CheckIssuedID("SN2401-0001"));
            Assert.Equal(eResultCheck.NotIssued, Uim.CheckIssuedID("SN2401-9999"));
            // An empty ID is a format error, not a lookup that finds nothing.
            Assert.Equal(eResultCheck.InvalidFormat, Uim.CheckIssuedID(""));
        }

        [Fact]
        public void IsMacAddressFormTellsTheSeparator()
        {
            Assert.Equal(eMacAddressType.Normal, Uim.IsMacAddressForm("00aabb000001"));
            Assert.Equal(eMacAddressType.Colon, Uim.IsMacAddressForm("00:AA:BB:00:00:01"));
            Assert.Equal(eMacAddressType.Hyphen, Uim.IsMacAddressForm("00-AA-BB-00-00-01"));
            Assert.Equal(eMacAddressType.Dot, Uim.IsMacAddressForm("00.AA.BB.00.00.01"));
            // Mixed separators are not rejected; the form comes back as Normal.
            Assert.Equal(eMacAddressType.Normal, Uim.IsMacAddressForm("00:AA-BB:00:00:01"));
            Assert.Equal(eMacAddressType.InvalidMacAddressFormat, Uim.IsMacAddressForm("00:AA:BB:00:00:0G"));
        }

        [Fact]
        public void CheckListAndIssuedMacAddressAskThePool()
        {
            Assert.True(Uim.CheckListMacAddress("00:AA:BB:00:00:08"));
            // 00AABB0000FF is well formed but outside the pool, so it is false just like text that
            // is no address.
            Assert.False(Uim.CheckListMacAddress("00AABB0000FF"));
            Assert.False(Uim.CheckListMacAddress("no address"));
            Assert.Equal(eResultCheck.AlreadyIssued, Uim.CheckIssuedMacAddress("00-AA-BB-00-00-01"));
            Assert.Equal(eResultCheck.NotIssued, Uim.CheckIssuedMacAddress("00AABB000008"));
            Assert.Equal(eResultCheck.InvalidMacAddressFormat, Uim.CheckIssuedMacAddress("no address"));
        }

        [Fact]
        public void AddressCountsAndTheNextAddress()
        {
            // Eight addresses with the seed issues on 000001 and 000002 leave 6, and the next to
            // issue is 000003, without separators unless a form is asked for.
            Assert.Equal(8, Uim.GetTotalAddressNumber());
            Assert.Equal(2, Uim.GetCurrentIssuedAddressNumber());
            Assert.Equal(6, Uim.GetRemainAddressNumber());
            Assert.Equal("00AABB000003", Uim.GetToBeIssuedMacAddress());
            Assert.Equal("00.AA.BB.00.00.03", Uim.GetToBeIssuedMacAddress(eMacAddressType.Dot));
        }

        [Fact]
        public void LookUpsBetweenAddressAndProduct()
        {
            Assert.Equal("SN2401-0002", Uim.LookUpIDbyMacAddress("00:AA:BB:00:00:02"));
            // An address in the pool but never issued maps to an empty string, while an unreadable
            // one returns the enum's name as text.
            Assert.Equal("", Uim.LookUpIDbyMacAddress("00AABB000008"));
            Assert.Equal("InvalidMacAddressFormat", Uim.LookUpIDbyMacAddress("no address"));

            string id = "SN2401-0001";
            Assert.Equal("00AABB000001", Uim.LookUpMacAddressbyID(ref id));
            id = "SN2401";
            // A partial match rewrites the ref id to the full product ID it found.
            Assert.Equal("00:AA:BB:00:00:01", Uim.LookUpMacAddressbyID(ref id, eLookUpOption.StartWith, eMacAddressType.Colon));
            Assert.Equal("SN2401-0001", id);
            id = "-0002";
            Assert.Equal("00-AA-BB-00-00-02", Uim.LookUpMacAddressbyID(ref id, eLookUpOption.EndWith, eMacAddressType.Hyphen));
            Assert.Equal("SN2401-0002", id);
            id = "2401-0002";
            Assert.Equal("00AABB000002", Uim.LookUpMacAddressbyID(ref id, eLookUpOption.ContainWith));
            Assert.Equal("SN2401-0002", id);
            id = "SN2401";
            // The default option needs the whole ID, so the prefix finds nothing and id is left as
            // given.
            Assert.Equal("", Uim.LookUpMacAddressbyID(ref id));
            Assert.Equal("SN2401", id);
        }

        [Fact]
        public void IssuanceRequestIssuesOnceAndReissues()
        {
            // A fresh ID per run; the finally drops every non-seed issue so the other tests still
            // see the seeded counts.
            string id = "UIMTEST-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            try
            {
                // The first issue takes the next free address, 000003, in the asked form.
                ResultIssued r = Uim.IssuanceRequest(id, false, eMacAddressType.Colon);
                Assert.Equal(eResultIssued.Success, r.Result);
                Assert.Equal("00:AA:BB:00:00:03", r.DataString);
                Assert.Equal(eResultCheck.AlreadyIssued, Uim.CheckIssuedID(id));

                // Asking again without reissue gives AlreadyIssued with the same address in the
                // default form.
                r = Uim.IssuanceRequest(id);
                Assert.Equal(eResultIssued.AlreadyIssued, r.Result);
                Assert.Equal("00AABB000003", r.DataString);

                // A reissue succeeds with the same address in the new form, and the issued count
                // only rises from 2 to 3.
                r = Uim.IssuanceRequest(id, true, eMacAddressType.Hyphen);
                Assert.Equal(eResultIssued.Success, r.Result);
                Assert.Equal("00-AA-BB-00-00-03", r.DataString);
                Assert.Equal(3, Uim.GetCurrentIssuedAddressNumber());

                // A reissue for an ID with no issuance history is refused with a message saying
                // so.
                r = Uim.IssuanceRequest(id + "-NEW", true);
                Assert.Equal(eResultIssued.InformationWithoutIssuanceHistory, r.Result);
                Assert.Contains("no issuance history", r.Message);
                Assert.Equal(eResultIssued.InvalidFormat, Uim.IssuanceRequest("").Result);

                // no answer within the wait (a server held up before it answers): Failed
                using (var s = new StandInSession())
                {
                    s.ConnectAndLogin();
                    var held = new ManualResetEventSlim();
                    // The server's log callback blocks on its issuance line until the event is
                    // set, so the adaptor's wait runs out first and the call reports Failed; the
                    // finally releases the server even if the assert fails, so the session can be
                    // disposed.
                    s.Server.LogOutput = t => { if (t.Contains("issuance ")) held.Wait(); };
                    try { Assert.Equal(eResultIssued.Failed, s.Mgr.MgrUIMConn.IssuanceRequest(id + "-LATE").Result); }
                    finally { held.Set(); }
                }
            }
            finally
            {
                // Leaves the shared fixture at the seed issues whatever this test's asserts did.
                fx.DropTestIssues();
            }
        }
    }
}
