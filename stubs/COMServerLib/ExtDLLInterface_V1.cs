// Declaration of the extension interface that external plug-in DLLs implement; the add-in only imports its namespace.
namespace ExtDllInteface_V1_Net80
{
    public interface ExtDLLInterface_V1
    {
    }
}
