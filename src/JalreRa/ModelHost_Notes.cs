/*
 * Host for ModelItem_Note items that adds nothing to the generic ModelHost base.
 */
namespace MiroLor.JalreRa
{
    public class ModelHost_Notes : ModelHost<ModelHost_Notes, ModelItem_Note>
    {
    }
}
