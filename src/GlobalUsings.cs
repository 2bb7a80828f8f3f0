// Files name the daily rewards' namespace by its last part alone (Rewards.FreeMagicCooldown).
global using Rewards = Jalbelio.Currencies.Rewards;
