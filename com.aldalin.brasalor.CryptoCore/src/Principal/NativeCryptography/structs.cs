/*
 * Mirrors native wincrypt structures that are passed to or read from the CryptoApi imports.
 * Sequential layout keeps the fields in declared order with native alignment, so fields must not
 * be reordered or retyped. DWORD fields are UInt32 and pointers are IntPtr.
 */
using System;
using System.Runtime.InteropServices;

namespace com.aldalin.brasalor.CryptoCore.Principal.NativeCryptography
{
	public class Structs
	{
		[StructLayout(layoutKind: LayoutKind.Sequential)]
		public struct CRYPT_BIT_BLOB
		{
			/// <summary>
			/// cbData is the byte count at pbData, and cUnusedBits counts the padding bits in the
			/// last byte.
			/// </summary>
			public UInt32 cbData;
			public IntPtr pbData;
			public UInt32 cUnusedBits;
		}

		[StructLayout(layoutKind: LayoutKind.Sequential)]
		public struct CERT_PUBLIC_KEY_INFO
		{
			public CRYPT_ALGORITHM_IDENTIFIER Algorithm;
			public CRYPT_BIT_BLOB PublicKey;
		}

		/// <summary>
		/// The two halves form one 64-bit Windows file time, (high &lt;&lt; 32) | low, which
		/// DateTime.FromFileTimeUtc can read.
		/// </summary>
		[StructLayout(layoutKind: LayoutKind.Sequential)]
		public struct FILETIME
		{
			public UInt32 dwLowDateTime;
			public UInt32 dwHighDateTime;
		}

		/// <summary>
		/// pCertInfo points to a CERT_INFO, which Marshal.PtrToStructure can read from a context
		/// such as CertCreateCertificateContext returns.
		/// </summary>
		[StructLayout(layoutKind: LayoutKind.Sequential)]
		public struct CERT_CONTEXT
		{
			public UInt32 dwCertEncodingType;
			public IntPtr pbCertEncoded;
			public UInt32 cbCertEncoded;
			public IntPtr pCertInfo;
			public IntPtr hCertStore;
		}

		[StructLayout(layoutKind: LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		public struct CRYPT_ALGORITHM_IDENTIFIER
		{
			/// <summary>
			/// An OID is a narrow char string natively, so this field is marshalled as an ANSI
			/// LPStr on every platform.
			/// </summary>
			[MarshalAs(unmanagedType: UnmanagedType.LPStr)]
			public String pszObjId;
			public CRYPTOAPI_BLOB Parameters;
		}

		[StructLayout(layoutKind: LayoutKind.Sequential)]
		public struct CRYPTOAPI_BLOB
		{
			public UInt32 cbData;
			public IntPtr pbData;
		}

		[StructLayout(layoutKind: LayoutKind.Sequential)]
		public struct CERT_INFO
		{
			public UInt32 dwVersion;
			public CRYPTOAPI_BLOB SerialNumber;
			public CRYPT_ALGORITHM_IDENTIFIER SignatureAlgorithm;
			public CRYPTOAPI_BLOB Issuer;
			public FILETIME NotBefore;
			public FILETIME NotAfter;
			public CRYPTOAPI_BLOB Subject;
			public CERT_PUBLIC_KEY_INFO SubjectPublicKeyInfo;
			public CRYPTOAPI_BLOB IssuerUniqueId;
			public CRYPTOAPI_BLOB SubjectUniqueId;
			public UInt32 cExtension;
			public IntPtr rgExtension;
		}
	}
}
