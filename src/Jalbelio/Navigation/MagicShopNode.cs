/*
 * Navigation node for the magic shop; it picks one of the shop modal prefabs and attaches it. At
 * construction it gets the shop manager from the sticky IShopManager provider. Attach opens the
 * type passed in args, or asks the manager when args is null, and falls back to the default shop.
 * GetResourcePaths declares the prefabs the node needs, with the product rows pooled.
 */
using System.Collections.Generic;
using Jalbelio.MHResources;
using Jalbelio.Events;
using Jalbelio.Currencies;
using MHIAP;
using AlraVex;

namespace Jalbelio.Navigation
{
    public class MagicShopNode : Node
    {
        /// <summary>
        /// Stays null until an IShopManager provider is published. In that case Attach logs an
        /// error and opens the default shop.
        /// </summary>
        IShopManager shopManager;

        public MagicShopNode()
        {
            EventBus.Instance.AddListener<StickyChannel.ProviderRequestAsync<IShopManager>>(this, (ev) =>
            {
                this.shopManager = ev.instance;
            });
        }

        public override bool IsValid(object args)
        {
            // Always valid; the shop type is chosen in Attach.
            return true;
        }

        public override void Attach(MHScreen screen, object args)
        {
            ShopType shopType = ShopType.defaultShop;

            if(args == null)
            {
                if (shopManager == null)
                {
                    Logger.Error("MagicShopNode - ShopManager NOT received");
                }
                else 
                {
                    shopType = shopManager.GetValidShopToOpen();
                }
            }
            else
            {
                try
                {
                    // Unboxing to int accepts a boxed int or a boxed int-based enum such as
                    // ShopType. Any other boxed type throws InvalidCastException, which is caught
                    // below and leaves defaultShop.
                    shopType = (ShopType)(int)args;
                    Logger.Info("MagicShopNode : force open " + shopType.ToString() );
                }
                catch (System.Exception e)
                {
                    Logger.Warn("Magic shop node args was not null but could not cast to ShopType! " + e.Message);
                }
            }

            // Types without a case here, such as sale, attach no modal.
            switch (shopType)
            {
            case ShopType.welcomeShop: AttachModalWithCallback(GetResourceSlug("WelcomePackagePrefab"), screen); break;
            case ShopType.zeroMagic: AttachModalWithCallback(GetResourceSlug("ZeroMagicShopPrefab"), screen); break;
            case ShopType.defaultShop: AttachModalWithCallback(GetResourceSlug("DefaultMagicShop"), screen); break;
            case ShopType.narrowLoss: AttachModalWithCallback(GetResourceSlug("NarrowLossShop"), screen); break;
            }
        }

        public override void Deattach(MHScreen screen, object args)
        {
        }

        public override NodeResources GetResourcePaths()
        {
            List<ResourceOptions> paths = new List<ResourceOptions>();

            paths.Add(new ResourceOptions(GetResourceSlug("WelcomePackagePrefab"), ResourceType.Required));
            paths.Add(new ResourceOptions(GetResourceSlug("ZeroMagicShopPrefab"), ResourceType.Required));
            paths.Add(new ResourceOptions(GetResourceSlug("DefaultMagicShop"), ResourceType.Required));
            paths.Add(new ResourceOptions(GetResourceSlug("NarrowLossShop"), ResourceType.Required));
            paths.Add(new ResourceOptions(GetResourceSlug("MagicBalancePrefab"), ResourceType.Required));
            paths.Add(new ResourceOptions(GetResourceSlug("ShopProductsListViewPrefab"), ResourceType.Required));
            // Declares six pooled product rows and two daily-free rows. The daily-free prefab
            // comes from the DailyFreeInShop feature, not this node's ShopModals slug.
            paths.Add(new ResourceOptions(GetResourceSlug("ShopProductPrefab"), ResourceType.Pooled, 6));
            paths.Add(new ResourceOptions(new FeatureSkinElementSlugs("DailyFreeInShop", "DailyFreePrefab"), ResourceType.Pooled, 2));
            paths.Add(new ResourceOptions(GetResourceSlug("MagicIconAnimated"), ResourceType.Required));

            return new NodeResources(paths);
        }

        public override string GetFeatureSlug()
        {
            return "ShopModals";
        }
    }
}
