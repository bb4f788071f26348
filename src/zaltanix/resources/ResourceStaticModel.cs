namespace zaltanix.resources
{
    public class ResourceStaticModel
    {
        public bool premium;
    }
}
