// Stand-in for the Java class kz.aldalin.jce.consts.StorageType of the Java crypto provider.
namespace jvm.kz.aldalin.jce.consts
{
    internal class StorageType
    {
        public static int STORE_INTERNAL_CONTAINER = 1;

        public static int STORE_P12_FILE = 2;

        public static string getStoreName(int storeType)
        {
            return storeType == STORE_P12_FILE ? "PKCS12" : "CONTAINER";
        }
    }
}
