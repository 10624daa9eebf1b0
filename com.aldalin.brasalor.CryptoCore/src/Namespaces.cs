// Namespaces that the first commit's usings name and that hold no type in this build.
namespace com.aldalin.brasalor.CryptoCore.Configuration { }
namespace com.aldalin.brasalor.CryptoCore.Exceptions { }
namespace com.aldalin.brasalor.CryptoCore.CertificateIssuer { }
namespace com.aldalin.brasalor.CryptoCore.EDocument.InputParameters { }
namespace com.aldalin.brasalor.CryptoCore.Principal.VipNet.XmlResolver { }
