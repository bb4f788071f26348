/*
 * Character models: an empty static one and a dynamic one holding a template id.
 */
namespace zaltanix.core.model.character
{
    public class CharacterStaticModel { }

    public class CharacterDynamicModel
    {
        public string templateId;
    }
}
