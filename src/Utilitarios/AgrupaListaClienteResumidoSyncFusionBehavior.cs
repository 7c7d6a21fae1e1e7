/*
 * Groups a Syncfusion list of ClienteResumido items by city, or by city and district, depending on
 * the app configuration read when the behavior attaches, and collapses the groups once the list
 * has loaded. OnAttachedTo keeps the list view in a field, turns on live data shaping, adds at
 * most one group descriptor and subscribes the Loaded handler. OnDetachingFrom removes that
 * handler and clears the field, so it relies on OnAttachedTo having run first.
 */
using DalriFen.Modelos;

namespace DalriFen.Utilitarios
{
    public class AgrupaListaClienteResumidoSyncFusionBehavior : Behavior<global::Syncfusion.Maui.ListView.SfListView>
    {

        private Syncfusion.Maui.ListView.SfListView ListView;
        protected override void OnAttachedTo(Syncfusion.Maui.ListView.SfListView bindable)
        {
            ListView = bindable;
            // AllowDataShaping lets the data source reapply grouping when the items change at
            // runtime, so a client whose city changes can move to another group.
            ListView.DataSource.LiveDataUpdateMode = Syncfusion.Maui.DataSource.LiveDataUpdateMode.AllowDataShaping;

            switch (App.Configuracao.AgruparListaCliente)
            {
                case "C":
                    ListView.DataSource.GroupDescriptors.Add(new Syncfusion.Maui.DataSource.GroupDescriptor()
                    {
                        PropertyName = "Cidade",
                        KeySelector = ((objeto) =>
                        {
                            var item = (objeto as ClienteResumido);
                            // A null city becomes the empty string, so all such clients share one
                            // group with an empty key.
                            return item.Cidade ?? "";
                        })
                    });

                    ListView.Loaded += ListView_Loaded;

                    break;
                case "B":
                    ListView.DataSource.GroupDescriptors.Add(new Syncfusion.Maui.DataSource.GroupDescriptor()
                    {
                        PropertyName = "CidadeEBairro",
                        KeySelector = ((objeto) =>
                        {
                            var item = (objeto as ClienteResumido);
                            return item.CidadeEBairro ?? "";
                        })
                    });

                    ListView.Loaded += ListView_Loaded;
                    break;
                case "N":
                // Any value other than "C" or "B", including "N", leaves the list ungrouped but
                // still subscribes Loaded.
                default:
                    ListView.Loaded += ListView_Loaded;
                    break;
            }

            base.OnAttachedTo(bindable);
        }

        private void ListView_Loaded(object sender, EventArgs e)
        {
            // Each group starts collapsed, showing only its header until the user expands it.
            ListView.CollapseAll();
        }

        protected override void OnDetachingFrom(Syncfusion.Maui.ListView.SfListView bindable)
        {
            // The handler is removed before the field is cleared, so it cannot later run against a
            // null ListView.
            ListView.Loaded -= ListView_Loaded;
            ListView = null;
            base.OnDetachingFrom(bindable);
        }
    }
}
