/*
 * Groups a Syncfusion list of ProdutoResumido items by category name or brand name, chosen from
 * the app configuration when the behavior attaches. OnAttachedTo keeps the list view, enables live
 * data shaping and adds one descriptor. In the grouped cases it also subscribes a Loaded handler
 * that collapses every group. OnDetachingFrom unsubscribes that handler and clears the field.
 */
using DalriFen.Modelos;

namespace DalriFen.Utilitarios
{
    public class AgrupaListaProdutoResumidoSyncFusionBehavior : Behavior<global::Syncfusion.Maui.ListView.SfListView>
    {

        private Syncfusion.Maui.ListView.SfListView ListView;
        protected override void OnAttachedTo(Syncfusion.Maui.ListView.SfListView bindable)
        {
            ListView = bindable;
            ListView.DataSource.LiveDataUpdateMode = Syncfusion.Maui.DataSource.LiveDataUpdateMode.AllowDataShaping;

            switch (App.Configuracao.AgruparListaProduto)
            {
                case "C":
                    ListView.DataSource.GroupDescriptors.Add(new Syncfusion.Maui.DataSource.GroupDescriptor()
                    {
                        PropertyName = "CategoriaCodigo",
                        KeySelector = ((objeto) =>
                        {
                            var item = (objeto as ProdutoResumido);
                            // Groups are formed from the category name returned here, not from the
                            // code named in PropertyName; a null name becomes an empty-string
                            // group.
                            return item.CategoriaNome ?? "";
                        })
                    });

                    ListView.Loaded += ListView_Loaded;

                    break;
                case "M":
                    ListView.DataSource.GroupDescriptors.Add(new Syncfusion.Maui.DataSource.GroupDescriptor()
                    {
                        PropertyName = "MarcaCodigo",
                        KeySelector = ((objeto) =>
                        {
                            var item = (objeto as ProdutoResumido);
                            // The brand name is the key, so products whose brands share a name
                            // fall into one group.
                            return item.MarcaNome ?? "";
                        })
                    });

                    ListView.Loaded += ListView_Loaded;
                    break;
                case "N":
                // "N" and any other value add no grouping and, unlike the client list, subscribe
                // no Loaded handler, so nothing gets collapsed.
                default:
                    break;
            }

            base.OnAttachedTo(bindable);
        }

        private void ListView_Loaded(object sender, EventArgs e)
        {
            ListView.CollapseAll();
        }

        protected override void OnDetachingFrom(Syncfusion.Maui.ListView.SfListView bindable)
        {
            // Removing a handler that was never added does nothing, so this step also holds in the
            // ungrouped case.
            ListView.Loaded -= ListView_Loaded;
            ListView = null;
            base.OnDetachingFrom(bindable);
        }
    }
}
