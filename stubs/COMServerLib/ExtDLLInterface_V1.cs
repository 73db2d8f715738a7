// Declaration of the extension interface that external plug-in DLLs implement; only the type is used.
namespace ExtDllInteface_V1_Net80
{
    public interface ExtDLLInterface_V1
    {
    }
}
