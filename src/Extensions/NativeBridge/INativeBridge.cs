/*
 * Calls native code by method name, passing arguments or returning typed values.
 */
namespace Extensions.NativeBridge
{
    public interface INativeBridge
    {
        void Invoke(string method);
        void Invoke(string method, params object[] value);
        T Invoke<T>(string method);
        T Get<T>(string method);
    }
}
