/*
 * Host for ModelItem_Tutorial items that adds nothing to the generic ModelHost base.
 */
namespace MiroLor.JalreRa
{
    public class ModelHost_Tutorials : ModelHost<ModelHost_Tutorials, ModelItem_Tutorial>
    {
    }
}
