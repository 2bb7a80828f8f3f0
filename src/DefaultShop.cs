/*
 * A default shop modal. After its show animation ends, it finds the child IShopListVM and binds to
 * it a default-shop ShopModel built from the user's paying status, which comes from the sticky
 * UserManager provider.
 */
using UnityEngine;
using Jalbelio.Events;
using Jalbelio.Currencies;
using AlraVex;
using Jalbelio;
using MHIAP;
using Jalbelio.MHResources;

public class DefaultShop : ShopModal
{
    IShopListVM viewModel;
    ShopModel model;

    void InitShop()
    {

        EventBus.Instance.AddListener<StickyChannel.ProviderRequestAsync<UserManager>>(this, (ev) =>
        {
            UserManager um = ev.instance;

            // A null manager leaves the list without any model bound.
            if (um != null)
            {
                model = new ShopModel(ShopType.defaultShop, OfferType.none, um.UserPayingStatus);
                viewModel.AttachModel(model);
            }
        });
    }

    public override void AtModalAttach(Jalbelio.Events.ModalChannel.AtModalAttach e)
    {
        base.AtModalAttach(e);
    }

    protected override void AfterModalShowIsDone()
    {
        base.AfterModalShowIsDone();

        // Looked up before InitShop because the provider listener may run immediately and needs
        // viewModel to be set.
        viewModel = gameObject.GetComponentInChildren<IShopListVM>();

        if (viewModel == null)
        {
            throw new UnityException("Cannot find IShopListVM in " + gameObject.name);
        }
        InitShop(); 
    }
}
