namespace ArtDataSetMethods
{
}
