namespace EllaVan.SnapInLib
{
    public delegate void NodeEventHandler(object sender, NodeEventArgs e);
}
