namespace zaltanix.resources
{
    public class ResourceStaticModel
    {
        public bool premium;
        public int per_gem;
    }
}
