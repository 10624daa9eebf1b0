/*
 * Stand-in for the Windows CryptoAPI functions of advapi32.dll and crypt32.dll that CryptoCore's VipNet
 * provider calls (mapped here by CryptoCore.dll.config). Each function hands its arguments on to the managed
 * part, CryptoApi.StandIn.dll beside this library, which keeps the handles and does the GOST hashing and
 * signing with BouncyCastle. The managed part is loaded into the calling Mono domain on the first call.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <string.h>

#define SLOTS 21
static void *table[SLOTS];
static int ready;

static void bootstrap(void)
{
    Dl_info info;
    char path[4096];
    void *(*domain_get)(void), *(*assembly_open)(void *, const char *), *(*get_image)(void *);
    void *(*class_from_name)(void *, const char *, const char *), *(*get_method)(void *, const char *, int);
    void *(*runtime_invoke)(void *, void *, void **, void **);
    void *assembly, *klass, *method, *table_address = table, *args[1], *exception = 0;
    char *slash;

    if (ready)
        return;
    dladdr((void *)bootstrap, &info);
    strncpy(path, info.dli_fname, sizeof path - 64);
    path[sizeof path - 64] = 0;
    slash = strrchr(path, '/');
    strcpy(slash ? slash + 1 : path, "CryptoApi.StandIn.dll");
    domain_get = dlsym(RTLD_DEFAULT, "mono_domain_get");
    assembly_open = dlsym(RTLD_DEFAULT, "mono_domain_assembly_open");
    get_image = dlsym(RTLD_DEFAULT, "mono_assembly_get_image");
    class_from_name = dlsym(RTLD_DEFAULT, "mono_class_from_name");
    get_method = dlsym(RTLD_DEFAULT, "mono_class_get_method_from_name");
    runtime_invoke = dlsym(RTLD_DEFAULT, "mono_runtime_invoke");
    assembly = assembly_open(domain_get(), path);
    klass = class_from_name(get_image(assembly), "CryptoApiStandIn", "Bootstrap");
    method = get_method(klass, "Register", 1);
    args[0] = &table_address;
    runtime_invoke(method, 0, args, &exception);
    ready = 1;
}

/* the managed part's last error becomes errno, which Mono reads for SetLastError */
#define CALL(slot, type, ...) { type r; bootstrap(); r = ((type (*)())table[slot])(__VA_ARGS__); \
    errno = ((int (*)(void))table[SLOTS - 1])(); return r; }

int CryptAcquireContext(void **phProv, void *container, void *provider, int type, int flags) CALL(0, int, phProv, container, provider, type, flags)
int CryptCreateHash(void *hProv, int algid, void *hKey, int flags, void **phHash) CALL(1, int, hProv, algid, hKey, flags, phHash)
int CryptDestroyKey(void *hKey) CALL(2, int, hKey)
int CryptExportKey(void *hKey, void *hExpKey, int blobType, int flags, void *pbData, int *pdwDataLen) CALL(3, int, hKey, hExpKey, blobType, flags, pbData, pdwDataLen)
int CryptGetHashParam(void *hHash, int param, void *pbData, int *pdwDataLen, int flags) CALL(4, int, hHash, param, pbData, pdwDataLen, flags)
int CryptGetUserKey(void *hProv, int keySpec, void **phKey) CALL(5, int, hProv, keySpec, phKey)
int CryptHashData(void *hHash, void *pbData, int len, int flags) CALL(6, int, hHash, pbData, len, flags)
int CryptImportKey(void *hProv, void *pbData, int len, void *hPubKey, int flags, void **phKey) CALL(7, int, hProv, pbData, len, hPubKey, flags, phKey)
int CryptReleaseContext(void *hProv, int flags) CALL(8, int, hProv, flags)
int CryptSetHashParam(void *hHash, int param, void *pbData, int flags) CALL(9, int, hHash, param, pbData, flags)
int CryptGetProvParam(void *hProv, int param, void *pbData, int *pdwDataLen, int flags) CALL(10, int, hProv, param, pbData, pdwDataLen, flags)
int CryptSetProvParam(void *hProv, int param, void *pbData, int flags) CALL(11, int, hProv, param, pbData, flags)
int CryptSignHash(void *hHash, int keySpec, void *description, int flags, void *pbSignature, int *pdwSigLen) CALL(12, int, hHash, keySpec, description, flags, pbSignature, pdwSigLen)
int CryptVerifySignature(void *hHash, void *pbSignature, int len, void *hPubKey, void *description, int flags) CALL(13, int, hHash, pbSignature, len, hPubKey, description, flags)
int CryptDestroyHash(void *hHash) CALL(14, int, hHash)
int CryptGetKeyParam(void *hKey, int param, void *pbData, int *pdwDataLen, int flags) CALL(15, int, hKey, param, pbData, pdwDataLen, flags)
int CryptImportPublicKeyInfo(void *hProv, int encoding, void *pInfo, void **phKey) CALL(16, int, hProv, encoding, pInfo, phKey)
void *CertCreateCertificateContext(int encoding, void *pbCertEncoded, int len) CALL(17, void *, encoding, pbCertEncoded, len)
int CertFreeCertificateContext(void *pCertContext) CALL(18, int, pCertContext)
