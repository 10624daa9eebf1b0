/*
 * Checks certificate-chain and revocation validation against a small PKI made for each run. The CA
 * is put in the user's intermediate store and its revocation list is served over local HTTP, so
 * the validators fetch it as they would a real one. Each certificate fails exactly one check and
 * must pass the others, and the CA is taken out of the store whatever happens. A second test
 * checks how the text of a validation log maps to statuses and codes.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using com.aldalin.brasalor.CryptoCore.Checking;
using com.aldalin.brasalor.CryptoCore.Helpers;
using com.aldalin.brasalor.CryptoCore.Principal;
using com.aldalin.brasalor.CryptoCore.Providers;
using Org.BouncyCastle.Asn1.X509;
using Xunit;

namespace CryptoCore.Tests
{
    public class CertificateCheckingTests
    {
        /// <summary>Serves the CRL over HTTP on 127.0.0.1 until stopped.</summary>
        private static string ServeCrl(Func<byte[]> crl, CancellationToken stop)
        {
            // Binding port 0 lets the system pick a free port, which is then released so
            // HttpListener can take it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var url = "http://127.0.0.1:" + port + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            // Stopping the listener makes the blocked GetContext throw. The catch swallows it, and
            // the loop ends because IsListening is now false.
            stop.Register(listener.Stop);
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try
                    {
                        var context = listener.GetContext();
                        // The list is read on each request, so it can be set after the
                        // certificates that carry its URL are made.
                        var data = crl();
                        context.Response.ContentType = "application/pkix-crl";
                        context.Response.ContentLength64 = data.Length;
                        // A HEAD request gets the length but no body.
                        if (context.Request.HttpMethod != "HEAD")
                            context.Response.OutputStream.Write(data, 0, data.Length);
                        context.Response.Close();
                    }
                    catch (Exception)
                    {
                    }
                }
            }) { IsBackground = true }.Start();
            // The listener answers any path under its prefix, so the file name only appears in the
            // certificates.
            return url + "ca.crl";
        }

        [Fact]
        public void ChainValidator_GivesCodesForRevokedExpiredAndWronglyUsedCertificates()
        {
            var caKey = TestPki.NewRsaKey();
            // A fresh name keeps this CA apart from any left in the store by another run.
            var caName = "Checking CA " + Guid.NewGuid().ToString("N");
            var ca = TestPki.NewCertificate(caName, caKey, keyUsage: KeyUsage.KeyCertSign | KeyUsage.CrlSign);
            var key = TestPki.NewRsaKey();
            byte[] crl = null;
            // the chain finds the CA among the intermediate certificates: its key checks the lists
            var store = new X509Store(StoreName.CertificateAuthority, StoreLocation.CurrentUser);
            var caCertificate = new X509Certificate2(ca.GetEncoded());
            store.Open(OpenFlags.ReadWrite);
            store.Add(caCertificate);
            using (var stop = new CancellationTokenSource())
            try
            {
                var url = ServeCrl(() => crl, stop.Token);
                var revoked = TestPki.NewCertificate("Revoked", key, caKey, ca, crlUrl: url);
                var expired = TestPki.NewCertificate("Expired", key, caKey, ca, notAfter: DateTime.UtcNow.AddDays(-10), crlUrl: url);
                var wronglyUsed = TestPki.NewCertificate("Encryption", key, caKey, ca, keyUsage: KeyUsage.KeyEncipherment, crlUrl: url);
                // Only the revoked certificate is listed, and the list can only be built once that
                // certificate exists.
                crl = TestPki.NewCrl(caKey, ca, revoked);
                var provider = new CryptoProvider().Init(new CryptoParameters { Provider = "OpenSSL", UseCSPToSignData = false, UseCSPToVerifyData = true });

                Func<Org.BouncyCastle.X509.X509Certificate, com.aldalin.brasalor.CryptoCore.Checking.Validators.CertificateChainValidator> validate = certificate =>
                {
                    var x509 = new X509Certificate2(certificate.GetEncoded());
                    var validator = new CertificateChainValidatorFactory(provider.Parameters).GetValidatorFor(x509);
                    validator.Use(provider).AccordingTo(new int[0]).Validate(x509, DateTime.Now);
                    return validator;
                };

                var revokedCheck = validate(revoked);
                // The codes are 50 for revoked, 40 for expired and 31 for a certificate whose key
                // usage is only KeyEncipherment.
                Assert.Equal(50, revokedCheck.CheckRevocationValid().MessageCode);
                Assert.Equal("OK", revokedCheck.CheckExpirationValid().Status);
                Assert.Equal("OK", revokedCheck.CheckAuthorityValid().Status);

                var expiredCheck = validate(expired);
                Assert.Equal(40, expiredCheck.CheckExpirationValid().MessageCode);
                Assert.Equal("OK", expiredCheck.CheckRevocationValid().Status);

                var wronglyUsedCheck = validate(wronglyUsed);
                Assert.Equal(31, wronglyUsedCheck.CheckAuthorityValid().MessageCode);
                Assert.Equal("OK", wronglyUsedCheck.CheckRevocationValid().Status);

                // a list under the CA's name that its key did not sign tells nothing of the certificate
                var otherKey = TestPki.NewRsaKey();
                // This second CA certificate shares only the name with the first, and its key is
                // new.
                var otherCrl = TestPki.NewCrl(otherKey, TestPki.NewCertificate(caName, otherKey, keyUsage: KeyUsage.KeyCertSign | KeyUsage.CrlSign));
                var unlisted = TestPki.NewCertificate("Unlisted", key, caKey, ca, crlUrl: ServeCrl(() => otherCrl, stop.Token));
                Assert.Equal(X509ChainStatusFlags.RevocationStatusUnknown, new RevocationHelper(new X509Certificate2(unlisted.GetEncoded())).CheckCertificateRevocation());
                // Cancelling stops both listeners through the registrations made in ServeCrl.
                stop.Cancel();
            }
            finally
            {
                // This runs even when an assertion fails, so the CA does not stay in the user's
                // store.
                store.Remove(caCertificate);
                store.Close();
            }
        }

        [Fact]
        public void ExecutionLog_FullCrlChainStepIsNotTakenForTheChainBuild()
        {
            var parser = new ValidateDocExecutionLogParser();

            parser.Parse("Build certificates chain - OK\r\nBuild certificates chain for full CRL - FAILED");

            // A passed chain build makes the issuer OK, while the failed full-CRL step gives
            // revocation code 51.
            Assert.Equal("OK", parser.GetIssuerValid().Status);
            Assert.Equal(51, parser.GetRevocationValid().MessageCode);
        }
    }
}
